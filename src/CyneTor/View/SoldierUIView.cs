/*
 * Displays the player's selected soldier in the garage: it instantiates the soldier prefab and its
 * weapons under this object, loads a per-soldier scene additively for stand, special and upgrade
 * anchor transforms, and drives animations on the soldier and a camera rig. Player events for
 * selection, upgrade and weapon change are bound only in the soldier sheet states, and leaving
 * those states unbinds them and hides the soldier. Nothing is shown until the soldier UI camera
 * exists. Special and upgrade animations lock input until a StateMachineWatcher reports their
 * state exit, after which single-finger horizontal drags drive the camera animation's Speed.
 */
using CyneTor.Model;
using UnityEngine;

namespace CyneTor.View  {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using ZalroZa;
    using RenleTia;
    using Fentanor.AI.Core.Msa.Module.Animation;
    using Helper;
    using ValmetecHistory.Model;
    using Valmetec.View;
    using Type;
    using Enum;
    using UnityEngine.Events;
    using UnityEngine.SceneManagement;
    using Object = UnityEngine.Object;
    using CyneTor.Type.Enum;

    /// <summary>
    ///     Singleton class.
    ///     Handles the UI representation of the soldier in the garage.
    /// </summary>
    [HelpURL(
        "https://wiki.example/confluence/pages/viewpage.action?pageId=469630200")]
    public class SoldierUIView : AbstractView {
        /// <summary>
        ///     Used to store an instance of a soldier in the garage.
        /// </summary>
        private struct SoldierUIData {
            public SoldierConfig                       soldierConfig;
            public                  GameObject                  soldierRoot;
            public                  Animator                    soldierAnimator;
            /// <summary>
            /// One entry per weapon in the config, in the same order, with null where a weapon
            /// prefab failed to load, so list indices match weapon indices.
            /// </summary>
            public List<GameObject>                              weaponRoots;
            public                  AnimatorOverrideController  characterOverrideAnimatorController;
            public                  AnimatorOverrideController  cameraOverrideAnimatorController;
            /// <summary>
            /// Maps the stand, special and upgrade animator ids to anchor transforms taken from the
            /// soldier's scene; it stays null until that scene finishes loading.
            /// </summary>
            public                  Dictionary<int, Transform>  soldierAnimToSoldierPositions;
        }

        /// <summary>
        /// Normalized time, from 0 to 1, at which the camera animation is placed whenever inputs
        /// unlock.
        /// </summary>
        [Range(0, 1)]
        [SerializeField]
        float _startingPosition;

        private LoadAssetService                _loadAssetService;
        private ApplicationStateHistoryModel    _applicationStateHistoryModel;
        private CameraModel                     _cameraModel;
        private PlayerModel                     _playerModel;
        private SoldiersModel                   _soldiersModel;
        /// <summary>
        /// 0 means no soldier has been shown yet, so there is nothing to hide on the first
        /// selection.
        /// </summary>
        private uint                            _currentSoldierId;
        private StateMachineWatcher             _currentStateMachineWatcher;
        private Animator                        _cameraAnimator;
        private RuntimeAnimatorController       _cameraController;
        private Transform                       _cameraRoot;

        private Dictionary<uint, SoldierUIData> _soldierIdToData                = new Dictionary<uint, SoldierUIData>();
        /// <summary>
        /// True from LoadSceneAsync until OnSceneLoaded; a repeated change event for the same
        /// soldier does nothing during that time.
        /// </summary>
        private bool                            _currentSoldierSceneIsLoading   = false;
        /// <summary>
        /// Starts true, so Update ignores touches until a stand animation unlocks them.
        /// </summary>
        private bool                            _inputsLocked                   = true;
        /// <summary>
        /// Touch x in whole pixels from the previous Began or Moved phase, used to compute each
        /// drag delta.
        /// </summary>
        private int                             _oldPosX                        = -1;
        private bool                            _isPressed                      = false;

        [SerializeField]
        private float                           _rotationSpeed                  = 100.0f;
        [SerializeField]
        private bool                            _invertAxis                     = true;

        private static readonly string          ANIMATOR_CONTROLLER_DIRECTORY   = "AnimatorController/Characters_UI";
        private static readonly string          CHARACTER_STAND                 = "Character_Stand";
        private static readonly string          CHARACTER_SPECIAL               = "Character_Special";
        private static readonly string          CHARACTER_UPGRADE               = "Character_Upgrade";
        private static readonly string          SPECIAL                         = "Spec";
        private static readonly int             CHARACTER_SPECIAL_ANIMATION_HASH= Animator.StringToHash("Base Layer.Character_Special");
        private static readonly int             CHARACTER_UPGRADE_ANIMATION_HASH= Animator.StringToHash("Base Layer.Character_Upgrade");
        private static readonly string          SPEED                           = "Speed";

        /// <summary>
        /// Static, so every instance shares it; it covers the middle half of the screen width at
        /// full height.
        /// </summary>
        private static Rect                     _interactableRect               = new Rect();

        public override void Initialize() {
            ComputeInteractableAreaBounds();

            _loadAssetService = this.GetService<LoadAssetService>();
            _playerModel = WaitModel<PlayerModel>();
            _soldiersModel = WaitModel<SoldiersModel>();
            _applicationStateHistoryModel = this.GetModel<ApplicationStateHistoryModel>();
            _cameraModel = this.GetModel<CameraModel>();
        }

        public override void InitializationComplete() {
            // If the soldier UI camera is not registered yet, this waits for cameraChanged;
            // OnCameraChanged unbinds itself once it finds the camera.
            Camera camera = _cameraModel.GetCamera(CameraEnum.SOLDIER_UI);
            if(camera == null) {
                _cameraModel.cameraChanged.Bind(OnCameraChanged);
            } else {
                OnCameraChanged(camera);
            }

            _applicationStateHistoryModel.applicationStateChanged.Bind(ApplicationStateChangedHandler);
            // Applies the current state at once, since the event only reports later changes.
            ApplicationStateChangedHandler(_applicationStateHistoryModel.currentStateId);
        }

        private void ComputeInteractableAreaBounds() {
            // Uses the screen size at Initialize time. For example, a 1920 pixel wide screen gives
            // x from 480 to 1440.
            _interactableRect.xMin = Screen.width * 0.25f;
            _interactableRect.xMax = Screen.width * 0.75f;
            _interactableRect.yMin = 0;
            _interactableRect.yMax = Screen.height;
        }

        /// <summary>
        ///     Used to find a transform (child transform) by it's name.
        ///     If no child with the input name is found,
        ///     null will be returned.
        /// </summary>
        /// <param name="transform">Transform from which the search starts.</param>
        /// <param name="name">Name of the child transform which we are searching.</param>
        private Transform GetTransformByName(Transform transform, string name) {
            // The search is depth-first in child order and tests a node before its children, so
            // the first match in that order is returned.
            if (string.CompareOrdinal(transform.name, name) == 0) {
                //Inputed transform is the one we are searching.
                return transform;
            }

            if (transform.childCount > 0) {
                //Search for the transform in all input transform's child.
                for (int i = 0; i < transform.childCount; ++i) {
                    Transform goFound = GetTransformByName(transform.GetChild(i), name);
                    if(goFound != null) {
                        //We have found the searched transform.
                        //Break out of the recursion search.
                        return goFound;
                    }
                }
            }

            return null;
        }

        private bool IsCameraReady() {
            return _cameraAnimator != null;
        }

        private void ApplicationStateChangedHandler(int state) {
            // Entering either soldier sheet state binds the player events and shows the currently
            // selected soldier right away.
            if (state == (int)ApplicationStateEnum.SOLDIER_SHEET || state == (int)ApplicationStateEnum.SOLDIER_SHEET_ACTIVATE_POPUP) {
                _playerModel.currentSoldierChanged.Bind(CurrentSoldierChangedHandler);
                CurrentSoldierChangedHandler(_playerModel.selectedSoldierId);

                _playerModel.soldierUpgraded.Bind(OnSoldierUpgraded);
                _playerModel.soldierWeaponChanged.Bind(OnWeaponChanged);
            } else {
                //Return to main menu or show ninjas for example.
                if(_soldierIdToData.ContainsKey(_currentSoldierId)) {
                    _soldierIdToData[_currentSoldierId].soldierRoot.SetActive(false);
                }

                if(_playerModel != null) {
                    if(_playerModel.currentSoldierChanged.HasCallback(CurrentSoldierChangedHandler)) {
                        _playerModel.currentSoldierChanged.Unbind(CurrentSoldierChangedHandler);
                    }

                    if(_playerModel.soldierUpgraded.HasCallback(OnSoldierUpgraded)) {
                        _playerModel.soldierUpgraded.Unbind(OnSoldierUpgraded);
                    }

                    if(_playerModel.soldierWeaponChanged.HasCallback(OnWeaponChanged)) {
                        _playerModel.soldierWeaponChanged.Unbind(OnWeaponChanged);
                    }
                }

                // Pending special or upgrade exit handlers are removed as well, so they cannot
                // return the soldier to stand after the sheet is left.
                if(_currentStateMachineWatcher != null) {
                    if(_currentStateMachineWatcher.stateExit.HasCallback(OnSpecialStateExited)) {
                        _currentStateMachineWatcher.stateExit.Unbind(OnSpecialStateExited);
                    }

                    if(_currentStateMachineWatcher.stateExit.HasCallback(OnUpgradeStateExited)) {
                        _currentStateMachineWatcher.stateExit.Unbind(OnUpgradeStateExited);
                    }
                }
            }
        }

        private void OnCameraChanged(Camera changedCamera) {
            Camera camera = _cameraModel.GetCamera(CameraEnum.SOLDIER_UI);
            if (camera != null) {
                if(_cameraModel.cameraChanged.HasCallback(OnCameraChanged)) {
                    _cameraModel.cameraChanged.Unbind(OnCameraChanged);
                }

                // The camera animator sits on the camera's parent, and its own parent is the root
                // that special and upgrade animations move the camera back under.
                _cameraAnimator = camera.transform.parent.GetComponent<Animator>();
                // Keeps the base controller so OnSoldierInstantiated can assign it before each
                // soldier's camera override.
                _cameraController = _cameraAnimator.runtimeAnimatorController;
                _cameraRoot = _cameraAnimator.transform.parent;

                // A soldier selected before the camera existed was skipped by
                // CurrentSoldierChangedHandler, so it is shown now.
                CurrentSoldierChangedHandler(_playerModel.selectedSoldierId);
            }
        }

        /// <summary>
        ///     Event used to show different soldiers in the garage scene.
        ///     This event is triggered twice at the beginning : 
        ///         by the player model and by the garage model.
        ///     After that, it's triggered only by the player model.
        /// </summary>
        private void CurrentSoldierChangedHandler(uint soldierId) {
            // Without the camera animator nothing happens; OnCameraChanged calls this again once
            // the camera is ready.
            if(IsCameraReady()) {
                if(_currentSoldierId != soldierId) {
                    if(_currentSoldierId > 0) {
                        _soldierIdToData[_currentSoldierId].soldierRoot.SetActive(false);
                    }

                    _currentSoldierId = soldierId;
                    //Current soldier has changed.
                    if(!_soldierIdToData.ContainsKey(_currentSoldierId)) {
                        //We don't have this soldier instantiated already.
                        SoldierConfig soldierConfig = _soldiersModel.GetSoldierConfigById(_currentSoldierId);
                        // A soldier seen for the first time is instantiated and cached at once,
                        // but it is only displayed after its scene has loaded and OnSceneLoaded
                        // runs.
                        InstantiateSoldier(soldierConfig);

                        LoadSoldierScene(soldierConfig);
                    } else {
                        //Soldier has already been instantiated and therefore is active.
                        //Set the right animator controller and all that.
                        OnSoldierInstantiated();
                    }
                } else {
                    //Soldier is still the same.
                    if(!_currentSoldierSceneIsLoading) {
                        //Soldier is still the same and scene is fully loaded.
                        //Maybe only the weapon has changed.
                        OnSoldierInstantiated();
                    }
                }
            }
        }

        private void LoadSoldierScene(SoldierConfig soldierConfig) {
            _currentSoldierSceneIsLoading = true;

            // The handler is added before loading starts and removes itself in OnSceneLoaded; the
            // scene to load is named by the soldier's editorName.
            SceneManager.sceneLoaded += OnSceneLoaded;
            SceneManager.LoadSceneAsync(soldierConfig.editorName, LoadSceneMode.Additive);
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            _currentSoldierSceneIsLoading = false;

            // The loaded scene is matched to a cached soldier by editorName, falling back to the
            // selected soldier. If the player switched soldiers during loading, the anchors still
            // go to the soldier the scene belongs to, and display happens only when that soldier
            // is the current one.
            uint loadedSoldierId = _playerModel.selectedSoldierId;
            foreach(KeyValuePair<uint, SoldierUIData> pair in _soldierIdToData) {
                if(pair.Value.soldierConfig.editorName == scene.name) {
                    loadedSoldierId = pair.Key;
                    break;
                }
            }

            SoldierUIData soldierUIData = _soldierIdToData[loadedSoldierId];
            soldierUIData.soldierAnimToSoldierPositions = new Dictionary<int, Transform>();
            GameObject[] rootGos = scene.GetRootGameObjects();
            int rootGosCount = rootGos.Length;
            // Only root objects named Character_Stand, Character_Special or Character_Upgrade
            // become anchors; two roots with the same one of these names would make Dictionary.Add
            // throw.
            for(int i = 0; i < rootGosCount; ++i) {
                GameObject go = rootGos[i];
                if(go.name == CHARACTER_STAND) {
                    soldierUIData.soldierAnimToSoldierPositions.Add(AnimatorHelper.SOLDIERSHEET_STAND_ANIM, go.transform);
                } else if(go.name == CHARACTER_SPECIAL) {
                    soldierUIData.soldierAnimToSoldierPositions.Add(AnimatorHelper.SOLDIERSHEET_SPECIAL_ANIM, go.transform);
                } else if(go.name == CHARACTER_UPGRADE) {
                    soldierUIData.soldierAnimToSoldierPositions.Add(AnimatorHelper.SOLDIERSHEET_UPGRADE_ANIM, go.transform);
                }
            }

            // SoldierUIData is a struct, so the edited copy has to be written back into the
            // dictionary for the anchors to be kept.
            _soldierIdToData[loadedSoldierId] = soldierUIData;
            if(loadedSoldierId == _currentSoldierId) {
                OnSoldierInstantiated();
            }
        }

        private void InstantiateSoldier(SoldierConfig soldierConfig) {
            // If the prefab fails to load, the entry is still cached, with a null root, animator
            // and weapon list.
            SoldierUIData data = new SoldierUIData   {
                        soldierConfig                           = soldierConfig,
                        soldierRoot                             = null,
                        soldierAnimator                         = null,
                        weaponRoots                             = null,
                        characterOverrideAnimatorController     = null,
                        cameraOverrideAnimatorController        = null,
                        soldierAnimToSoldierPositions           = null
            };

            GameObject prefab = _loadAssetService.LoadGameObjectAsset(AssetBundlesHelper.PREFABS_ASSETS, soldierConfig.prefabPath);
            if(prefab != null) {
                // Parented under this view's transform and reset to its local origin, rotation and
                // scale.
                GameObject soldierGo = Object.Instantiate(prefab, transform);
                soldierGo.name = soldierConfig.editorName;
                soldierGo.transform.localPosition = Vector3.zero;
                soldierGo.transform.localRotation = Quaternion.identity;
                soldierGo.transform.localScale = Vector3.one;

                // Override controllers are loaded from Resources under the Characters_UI directory
                // in a subfolder named editorName; for an editorName X they are X_OverrideCtrl and
                // X_Camera_OverrideCtrl.
                string characterOverrideControllerPath = Path.Combine(ANIMATOR_CONTROLLER_DIRECTORY, soldierConfig.editorName);
                string controllerPath = Path.Combine(characterOverrideControllerPath, soldierConfig.editorName + "_OverrideCtrl");
                string cameraOverrideControllerPath = Path.Combine(characterOverrideControllerPath, soldierConfig.editorName + "_Camera_OverrideCtrl");
                AnimatorOverrideController characterOverrideController = Resources.Load<AnimatorOverrideController>(controllerPath);
                AnimatorOverrideController cameraOverrideController = Resources.Load<AnimatorOverrideController>(cameraOverrideControllerPath);
                Animator animator = soldierGo.GetComponent<Animator>();
                animator.runtimeAnimatorController = characterOverrideController;

                data.soldierRoot = soldierGo;
                data.soldierAnimator = animator;
                data.characterOverrideAnimatorController = characterOverrideController;
                data.cameraOverrideAnimatorController = cameraOverrideController;
                data.weaponRoots = new List<GameObject>();

                // Weapons are placed under the descendant named Bip R Hand and all start inactive,
                // so UpdateWeapon decides which single one is visible.
                Transform weaponTransform = GetTransformByName(soldierGo.transform, "Bip R Hand");
                int weaponsCount = soldierConfig.weapons.Count;
                for(int i = 0; i < weaponsCount; ++i) {
                    GameObject weaponRoot = null;

                    GameObject weaponPrefab = _loadAssetService.LoadGameObjectAsset(AssetBundlesHelper.PREFABS_ASSETS, soldierConfig.weapons[i].prefabPath);
                    if(weaponPrefab != null) {
                        weaponRoot = Object.Instantiate(weaponPrefab, weaponTransform);
                        weaponRoot.transform.localPosition = Vector3.zero;
                        weaponRoot.transform.localRotation = Quaternion.identity;
                        weaponRoot.SetActive(false);
                    }

                    // A null is added for a failed weapon load so that later indices stay aligned
                    // with the config's weapon list.
                    data.weaponRoots.Add(weaponRoot);
                }
            }

            // Keyed by soldierConfig.id; Dictionary.Add throws if that id is already cached.
            _soldierIdToData.Add(soldierConfig.id, data);
        }

        private void OnSoldierInstantiated() {
            SoldierUIData data = _soldierIdToData[_currentSoldierId];

            //Need to Reassign controller because we're using one override controller for multiple solders.
            _cameraAnimator.runtimeAnimatorController = _cameraController;
            _cameraAnimator.runtimeAnimatorController = data.cameraOverrideAnimatorController;

            //Activate the soldier first because of the following line.
            data.soldierRoot.SetActive(true);
            // A soldier whose character override contains a clip with Spec in its name plays the
            // special animation first; every other soldier goes straight to stand.
            if(IsSpecialAnimationOverriden(data)) {
                StartSpecialAnimation(data);
            } else {
                StartStandAnimation(data);
            }
        }

        private bool IsSpecialAnimationOverriden(SoldierUIData data) {
            // Uses an ordinal substring check on each clip name and stops at the first match.
            AnimationClip[] clips = data.characterOverrideAnimatorController.animationClips;
            int clipsCount = clips.Length;
            for(int i = 0; i < clipsCount; ++i) {
                if(clips[i].name.Contains(SPECIAL)) {
                    return true;
                }
            }
            return false;
        }

        private void OnSoldierUpgraded(uint soldierId) {
            if(_currentSoldierId == soldierId) {
                // Upgrades of soldiers that are not on screen are ignored.
                StartUpgradeAnimation(_soldierIdToData[_currentSoldierId]);
            }
        }

        private void OnWeaponChanged(uint soldierId) {
            if(_currentSoldierId == soldierId) {
                if(_soldierIdToData.ContainsKey(_currentSoldierId)) {
                    SoldierUIView.SoldierUIData data = _soldierIdToData[_currentSoldierId];
                    // The selected weapon index from the player's progression both picks the
                    // visible weapon and is written to the animator's weapon index parameter.
                    int weaponIdx = _playerModel.soldierIdToSoldierProgression[_currentSoldierId].selectedWeaponIndex;
                    UpdateWeapon(data, weaponIdx);
                    data.soldierAnimator.SetFloat(AnimatorHelper.SOLDIERSHEET_WEAPON_IDX, weaponIdx);
                }
            }
        }

        /// <summary>
        ///     Activates only the correct weapon.
        ///     If weaponIdx is -1, deactivate all weapons.
        /// </summary>
        private void UpdateWeapon(SoldierUIData data, int weaponIdx) {
            // For example, weaponIdx 1 with three roots shows only the second weapon, while -1 or
            // any index outside the list hides them all; null entries are skipped.
            int weaponRootsCount = data.weaponRoots != null ? data.weaponRoots.Count : 0;
            for(int i = 0; i < weaponRootsCount; ++i) {
                if(data.weaponRoots[i] != null) {
                    data.weaponRoots[i].SetActive(weaponIdx == i);
                }
            }
        }

        private void UpdateSoldierPosition(SoldierUIData data, int animId) {
            // Without an anchor for this animation, for example before the soldier's scene has
            // loaded, the soldier stays where it is.
            if(data.soldierAnimToSoldierPositions != null && data.soldierAnimToSoldierPositions.ContainsKey(animId)) {
                data.soldierRoot.transform.SetParent(data.soldierAnimToSoldierPositions[animId]);
                data.soldierRoot.transform.localPosition = Vector3.zero;
                data.soldierRoot.transform.localRotation = Quaternion.identity;
            }
        }

        private void LockInputs() {
            _inputsLocked = true;
            // Setting Speed to 0 stops any camera rotation that is in progress while inputs are
            // locked.
            _cameraAnimator.SetFloat(SPEED, 0f);
        }

        private void UnlockInputs() {
            _inputsLocked = false;
            // Stage hash 0 with layer 0 moves the camera's current state to _startingPosition.
            _cameraAnimator.Play(0, 0, _startingPosition);
        }

        private void StartStandAnimation(SoldierUIData data) {
            UnlockInputs();

            // Re-applies the selected weapon, which the special and upgrade animations hid.
            OnWeaponChanged(_currentSoldierId);

            UpdateSoldierPosition(data, AnimatorHelper.SOLDIERSHEET_STAND_ANIM);
            // The camera rig is moved onto the stand anchor when one exists; otherwise it stays
            // where it was.
            if(data.soldierAnimToSoldierPositions != null && data.soldierAnimToSoldierPositions.ContainsKey(AnimatorHelper.SOLDIERSHEET_STAND_ANIM)) {
                _cameraAnimator.transform.SetParent(data.soldierAnimToSoldierPositions[AnimatorHelper.SOLDIERSHEET_STAND_ANIM]);
                _cameraAnimator.transform.localPosition = Vector3.zero;
                _cameraAnimator.transform.localRotation = Quaternion.identity;

                //We should not set the trigger here because of "Idle" special animation entry state behind that causes twitching.
            }
        }

        private void StartSpecialAnimation(SoldierUIData data) {
            LockInputs();

            UpdateWeapon(data, -1);

            UpdateSoldierPosition(data, AnimatorHelper.SOLDIERSHEET_SPECIAL_ANIM);
            // The camera goes back under its root, away from the stand anchor it may have been
            // attached to.
            _cameraAnimator.transform.SetParent(_cameraRoot);
            _cameraAnimator.transform.localPosition = Vector3.zero;
            _cameraAnimator.transform.localRotation = Quaternion.identity;

            // The watcher behaviour on the soldier's animator reports state exits; the bound
            // handler returns the soldier to stand when the special state ends.
            _currentStateMachineWatcher = data.soldierAnimator.GetBehaviour<StateMachineWatcher>();
            _currentStateMachineWatcher.stateExit.Bind(OnSpecialStateExited);

            // Soldier and camera get the same trigger so their special animations start together.
            data.soldierAnimator.SetTrigger(AnimatorHelper.SOLDIERSHEET_SPECIAL_ANIM);
            _cameraAnimator.SetTrigger(AnimatorHelper.SOLDIERSHEET_SPECIAL_ANIM);
        }

        private void StartUpgradeAnimation(SoldierUIData data) {
            LockInputs();

            UpdateWeapon(data, -1);

            UpdateSoldierPosition(data, AnimatorHelper.SOLDIERSHEET_UPGRADE_ANIM);
            _cameraAnimator.transform.SetParent(_cameraRoot);
            _cameraAnimator.transform.localPosition = Vector3.zero;
            _cameraAnimator.transform.localRotation = Quaternion.identity;

            _currentStateMachineWatcher = data.soldierAnimator.GetBehaviour<StateMachineWatcher>();
            // Same pattern as the special animation, but the handler waits for the upgrade state
            // to end.
            _currentStateMachineWatcher.stateExit.Bind(OnUpgradeStateExited);

            data.soldierAnimator.SetTrigger(AnimatorHelper.SOLDIERSHEET_UPGRADE_ANIM);
            _cameraAnimator.SetTrigger(AnimatorHelper.SOLDIERSHEET_UPGRADE_ANIM);
        }

        private void OnSpecialStateExited(Animator animator, AnimatorStateInfo info) {
            // Exits of other states are ignored; only the full path Base Layer.Character_Special
            // ends the special animation.
            if(info.fullPathHash == CHARACTER_SPECIAL_ANIMATION_HASH) {
                //That's the special animation.
                if(_currentStateMachineWatcher != null) {
                    _currentStateMachineWatcher.stateExit.Unbind(OnSpecialStateExited);
                }

                //Return to stand.
                StartStandAnimation(_soldierIdToData[_currentSoldierId]);
            }
        }

        private void OnUpgradeStateExited(Animator animator, AnimatorStateInfo info) {
            // Only the exit of Base Layer.Character_Upgrade ends the upgrade animation; other
            // state exits are ignored.
            if(info.fullPathHash == CHARACTER_UPGRADE_ANIMATION_HASH) {
                //That's the upgrade animation.
                if(_currentStateMachineWatcher != null) {
                    _currentStateMachineWatcher.stateExit.Unbind(OnUpgradeStateExited);
                }

                //Return to stand.
                StartStandAnimation(_soldierIdToData[_currentSoldierId]);
            }
        }

        private void Update() {
            // Touch rotation needs the camera animator and unlocked inputs.
            if(!IsCameraReady()) {
                return;
            }

            if(_inputsLocked) {
                return;
            }

            // Only one-finger gestures are handled; while a second finger is down nothing here
            // runs, and _isPressed keeps its value.
            if (Input.touchCount == 1) {
                Touch touch = Input.GetTouch(0);
                if(touch.phase == TouchPhase.Began) {
                    // A drag has to begin inside the middle half of the screen width to count.
                    if(touch.position.x > _interactableRect.xMin) {
                        if (touch.position.x < _interactableRect.xMax) {
                            _oldPosX = (int) Input.GetTouch(0).position.x;
                            AnimatorStateInfo stateInfo = _cameraAnimator.GetCurrentAnimatorStateInfo(0);
                            // A non-looping state's normalizedTime can go past 1 after the state
                            // ends, so the time is clamped back into 0 to 1 before dragging
                            // resumes.
                            if (!stateInfo.loop) {
                                _cameraAnimator.Play(0, 0, Mathf.Clamp(stateInfo.normalizedTime, 0, 1));
                            }
                            _isPressed = true;
                        }
                    }
                }
                else if (Input.GetTouch(0).phase == TouchPhase.Moved) {
                    if (_isPressed) {
                        // The delta is previous x minus current x, divided by screen width,
                        // optionally negated and then scaled. For example, on a 1000 pixel wide
                        // screen a 10 pixel move to the right gives -0.01, which inverted and
                        // multiplied by 100 and 1000 sets Speed to 1000.
                        float mouseDeltaX = _oldPosX - (int) Input.GetTouch(0).position.x;
                        mouseDeltaX /= Screen.width;
                        _cameraAnimator.SetFloat(SPEED, (_invertAxis ? -mouseDeltaX : mouseDeltaX) * _rotationSpeed * 1000.0f);    //Use 1000.0f to have same sensibility as in editor for some reason.
                        _oldPosX = (int) Input.GetTouch(0).position.x;
                    }
                }
                else if(touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended) {
                    if (_isPressed) {
                        // Lifting or cancelling the finger sets Speed to 0, so the camera stops
                        // where it is.
                        _cameraAnimator.SetFloat(SPEED, 0);
                        _isPressed = false;
                    }
                }
            }
        }
    }
}
