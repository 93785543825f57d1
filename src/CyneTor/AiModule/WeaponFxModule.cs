/*
 * Draws the visual side of an agent's weapon: a pool of bullet objects sent from the primary
 * slot's "BulletRoot" anchor toward the current target, and a muzzle flash animation on that
 * anchor. Initialize looks up the owner's TargetModule and WeaponModule and binds to the
 * environment's update and pause signals and to the weapon's shot, reload and activation signals,
 * which show and hide the flash. AddWeaponAnchors must register the primary anchor before
 * ActivateShootingFX spawns anything. Bullets switch themselves off when done, and Update moves
 * them from the active list back to the inactive list for reuse. Reset unbinds everything and
 * destroys all pooled bullets.
 */
using System.Collections.Generic;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Type;
using CyneTor.Type.FX;
using UnityEngine;

namespace CyneTor.AiModule
{
	public class WeaponFxModule : Fentanor.AI.Core.Msa.Module.AbstractModule
    {
        private Fentanor.AI.Core.Msa.Environment _environment;
        private TargetModule _targetModule;
        private WeaponModule _weaponModule;

        private WeaponConfig _weapon;
        private WeaponFxConfig _weaponFx;
        private int _bulletCount;
        private float _bulletSpeed;
        private GameObject _bulletPrefab;
        private int _bulletPoolSize;
        private float _randomAngle;
        /// <summary>
        /// When true, InitializeBullets does not prefill the pool, and ActivateShootingFX
        /// instantiates bullets the first time it needs them.
        /// </summary>
        private bool _isLazy = true;

        private List<BulletBehaviour> _activeBullets = new List<BulletBehaviour>();
        private List<BulletBehaviour> _inactiveBullets = new List<BulletBehaviour>();
        /// <summary>
        /// Scratch list of indices for Update; it is kept as a field and cleared after each pass,
        /// so the same list is reused every frame.
        /// </summary>
        private List<int> _bulletIdxToRemove = new List<int>();

        private string _bulletRootAnchorName = "BulletRoot";
        /// <summary>
        /// Indexed by (int)WeaponSlotEnum; only the PRIMARY entry is read by the shooting and
        /// offset code.
        /// </summary>
        private GameObject[] _bulletAnchors = new GameObject[3];

        private Animator _muzzleFlashAnimator;
        private Fentanor.AI.Core.Msa.Module.Animation.StateMachineWatcher _muzzleFlashWatcher;
        private GameObject[] _muzzleFlashAnchors = new GameObject[3];

        /// <summary>
        /// Stays at 1 for single-bullet weapons; ActivateShootingFX rerolls it only when a volley
        /// has more than one bullet.
        /// </summary>
        private float _randomRadius = 1f;
        public static readonly float DIST_REF = 5f;

        public WeaponFxModule(WeaponConfig weapon, WeaponFxConfig weaponFx, bool isLazy)
        {
            _weapon = weapon;
            _weaponFx = weaponFx;
            _bulletCount = weaponFx.bulletCount;
            _bulletSpeed = weaponFx.bulletSpeed;
            // Pool size covers one second of firing: shootPerSecond 2.5 with bulletCount 3 gives
            // ceil(2.5) * 3 = 9, a rate of 1 or less gives just bulletCount, and Max keeps at
            // least 1 when bulletCount is 0.
            _bulletPoolSize = Mathf.Max(1,
                _weapon.shootPerSecond > 1f ? Mathf.CeilToInt(_weapon.shootPerSecond) * _bulletCount : _bulletCount);

            // The prefab is loaded once here and cloned by every CreateBullet call.
            _bulletPrefab = Resources.Load<GameObject>(weaponFx.bulletPrefabPath);

            _isLazy = isLazy;
        }

        public override System.Type Type()
        {
            return typeof(WeaponFxModule);
        }

        /// <summary>
        /// _weaponModule is used without a null check, so the owner must already hold a
        /// WeaponModule when this runs; _targetModule may be null and is checked in
        /// ActivateShootingFX.
        /// </summary>
        public override void Initialize(Fentanor.AI.Core.Msa.Environment environment)
        {
            this._environment = environment;
            _targetModule = _owner.GetModule<TargetModule>();
            _weaponModule = _owner.GetModule<WeaponModule>();

            _environment.updated.Bind(Update);
            _environment.paused.Bind(EnvironmentPausedHandler);
            _environment.resumed.Bind(EnvironmentResumedHandler);

            _weaponModule.shot.Bind(WeaponShotHandler);
            _weaponModule.startReload.Bind(WeaponReloadHandler);
            _weaponModule.weaponActivationChanged.Bind(WeaponActivationHandler);
        }

        private void InitializeBullets()
        {
            // Prefills only in non-lazy mode, once the primary anchor exists and the pool is still
            // empty, so registering the anchor again does not add a second set of bullets.
            if (!_isLazy && _bulletAnchors[(int)WeaponSlotEnum.PRIMARY] != null && _inactiveBullets.Count == 0)
            {
                for (int i = 0; i < _bulletPoolSize; ++i)
                {
                    BulletBehaviour bullet = CreateBullet();
                    _inactiveBullets.Add(bullet);
                    bullet.gameObject.SetActive(false);
                }
            }
        }

        private void InitializeMuzzleFlashes(int weaponType, GameObject muzzleFlashRoot)
        {
            // Only the primary slot gets a muzzle flash; calls for other slots return at once.
            if ((WeaponSlotEnum)weaponType != WeaponSlotEnum.PRIMARY)
            {
                return;
            }

            GameObject muzzleFlashPrefab = Resources.Load<GameObject>(_weaponFx.muzzleFlashPrefabPath);
            if (muzzleFlashPrefab != null)
            {
                // The flash is parented to the anchor with a zeroed local transform so it sits
                // exactly on the anchor, and it stays hidden until a shot. If the prefab is
                // missing, _muzzleFlashAnimator stays null and every flash handler returns early.
                var instance = Object.Instantiate(muzzleFlashPrefab, muzzleFlashRoot.transform);
                instance.transform.localPosition = Vector3.zero;
                instance.transform.localRotation = Quaternion.identity;
                instance.transform.localScale = Vector3.one;
                instance.SetActive(false);
                _muzzleFlashAnimator = instance.GetComponent<Animator>();
            } else
            {
                UnityEngine.Debug.LogWarning("Cannot find MuzzleFlash Prefab (" + _weaponFx.muzzleFlashPrefabPath + ")");
            }
        }

        /// <summary>
        /// Depth-first search that checks the node itself before its children and returns the first
        /// match, or null when no node in the subtree has the name.
        /// </summary>
        private Transform FindChildRecursively(Transform parent, string name)
        {
            if (parent.name == name)
            {
                return parent;
            }

            Transform child = null;
            foreach (Transform t in parent)
            {
                child = FindChildRecursively(t, name);
                if (child != null)
                {
                    break;
                }
            }

            return child;
        }

        private BulletBehaviour CreateBullet()
        {
            GameObject bullet = Object.Instantiate(_bulletPrefab, Vector3.zero, Quaternion.identity);
            return bullet.GetComponent<BulletBehaviour>();
        }

        /// <summary>
        /// Pausing unbinds Update so no bullets are recycled, disables the animator to freeze the
        /// flash mid-play, and flags each active bullet as paused. The HasCallback check keeps a
        /// repeated pause from unbinding twice.
        /// </summary>
        private void EnvironmentPausedHandler(Fentanor.AI.Core.Msa.Environment environment)
        {
            if (_environment.updated.HasCallback(Update))
            {
                _environment.updated.Unbind(Update);
            }

            if(_muzzleFlashAnimator != null)
            {
                _muzzleFlashAnimator.enabled = false;
            }

            for (int i = 0; i < _activeBullets.Count; ++i)
            {
                _activeBullets[i].isPaused = true;
            }
        }

        /// <summary>
        /// Mirrors the pause handler: rebinds Update only when it is missing, restarts the animator
        /// and unpauses each active bullet.
        /// </summary>
        private void EnvironmentResumedHandler(Fentanor.AI.Core.Msa.Environment environment)
        {
            if (!_environment.updated.HasCallback(Update))
            {
                _environment.updated.Bind(Update);
            }

            if (_muzzleFlashAnimator != null)
            {
                _muzzleFlashAnimator.enabled = true;
            }

            for (int i = 0; i < _activeBullets.Count; ++i)
            {
                _activeBullets[i].isPaused = false;
            }
        }

        /// <summary>
        /// Left empty because pausing is driven by the environment's paused and resumed signals
        /// instead.
        /// </summary>
        public override void Pause()
        {
        }

        public override void Resume()
        {
        }

        public override void Reset()
        {
            // The environment and weapon module are only set by Initialize, so Reset checks for
            // null before unbinding.
            if (_environment != null)
            {
                if (_environment.updated.HasCallback(Update))
                {
                    _environment.updated.Unbind(Update);
                }

                if (_environment.paused.HasCallback(EnvironmentPausedHandler))
                {
                    _environment.paused.Unbind(EnvironmentPausedHandler);
                }

                if (_environment.resumed.HasCallback(EnvironmentResumedHandler))
                {
                    _environment.resumed.Unbind(EnvironmentResumedHandler);
                }
            }

            if (_weaponModule != null)
            {
                if (_weaponModule.shot.HasCallback(WeaponShotHandler))
                {
                    _weaponModule.shot.Unbind(WeaponShotHandler);
                }

                if (_weaponModule.startReload.HasCallback(WeaponReloadHandler))
                {
                    _weaponModule.startReload.Unbind(WeaponReloadHandler);
                }

                if (_weaponModule.weaponActivationChanged.HasCallback(WeaponActivationHandler))
                {
                    _weaponModule.weaponActivationChanged.Unbind(WeaponActivationHandler);
                }
            }

            // Only the reference is dropped here; the flash GameObject under the anchor is not
            // destroyed by this method.
            if(_muzzleFlashAnimator != null)
            {
                _muzzleFlashAnimator = null;
            }

            // Entries that compare equal to null, such as objects Unity has already destroyed, are
            // skipped rather than destroyed again.
            int count = _inactiveBullets.Count;
            for (int i = 0; i < count; ++i)
            {
                if (_inactiveBullets[i] != null)
                {
                    Object.Destroy(_inactiveBullets[i].gameObject);
                }
            }
            _inactiveBullets.Clear();

            count = _activeBullets.Count;
            for (int i = 0; i < count; ++i)
            {
                if (_activeBullets[i] != null)
                {
                    Object.Destroy(_activeBullets[i].gameObject);
                }
            }
            _activeBullets.Clear();
        }

        public override void Update(Fentanor.AI.Core.Msa.Environment environment)
        {
            // A bullet marks itself finished by deactivating its GameObject; this pass collects
            // those in ascending index order.
            if (_activeBullets.Count > 0)
            {
                int bulletActiveCount, i;
                for (bulletActiveCount = _activeBullets.Count, i = 0; i < bulletActiveCount; ++i)
                {
                    if (!_activeBullets[i].gameObject.activeSelf)
                    {
                        _bulletIdxToRemove.Add(i);
                    }
                }

                // Removal walks the collected indices backwards so each RemoveAt does not shift
                // the indices still to be removed; with finished bullets at 1 and 3, index 3 goes
                // first and index 1 stays valid.
                for (i = _bulletIdxToRemove.Count - 1; i >= 0; --i)
                {
                    if (_bulletIdxToRemove[i] < _activeBullets.Count)
                    {
                        _inactiveBullets.Add(_activeBullets[_bulletIdxToRemove[i]]);
                        _activeBullets.RemoveAt(_bulletIdxToRemove[i]);
                    }
                }
                _bulletIdxToRemove.Clear();
            }
        }

        public void AddWeaponAnchors(WeaponSlotEnum weaponSlotType, Transform weaponAnchor)
        {
            // The bullet root is searched for anywhere under the given anchor; if no child has
            // that name, nothing is recorded for the slot.
            Transform an = FindChildRecursively(weaponAnchor, _bulletRootAnchorName);
            if (an != null)
            {
                _bulletAnchors[(int)weaponSlotType] = an.gameObject;

                if (weaponSlotType == WeaponSlotEnum.PRIMARY)
                {
                    // Filling the pool and creating the flash both depend on the primary anchor
                    // just stored.
                    InitializeBullets();
                    InitializeMuzzleFlashes((int)weaponSlotType, an.gameObject);
                }
            }
        }

        public GameObject GetWeaponBulletAnchor(WeaponSlotEnum weaponSlotType)
        {
            return _bulletAnchors[(int)weaponSlotType];
        }

        public GameObject GetWeaponMuzzleFlashAnchor(WeaponSlotEnum weaponSlotType)
        {
            return _muzzleFlashAnchors[(int)weaponSlotType];
        }

        private void WeaponShotHandler(WeaponModule weaponModule)
        {
            if (_muzzleFlashAnimator == null)
            {
                return;
            }
            _muzzleFlashAnimator.gameObject.SetActive(true);
            // The watcher is fetched on every shot, and OnStateUpdated is bound only if it is not
            // bound yet, so rapid shots do not stack callbacks.
            _muzzleFlashWatcher = _muzzleFlashAnimator.GetBehaviour<Fentanor.AI.Core.Msa.Module.Animation.StateMachineWatcher>();
            if (!_muzzleFlashWatcher.stateUpdate.HasCallback(OnStateUpdated))
            {
                _muzzleFlashWatcher.stateUpdate.Bind(OnStateUpdated);
            }
            // Restarts the flash state on layer 0 from normalized time 0, so a new shot replays it
            // even if the previous flash is still showing.
            _muzzleFlashAnimator.Play(0, layer: 0, normalizedTime: 0f);
        }

        private void OnStateUpdated(Animator animator, AnimatorStateInfo info)
        {
            // Normalized time reaches 1 after one full play of the state; the callback then
            // unbinds itself and hides the flash, and the next shot binds it again.
            if (info.normalizedTime >= 1)
            {
                _muzzleFlashWatcher.stateUpdate.Unbind(OnStateUpdated);
                _muzzleFlashAnimator.gameObject.SetActive(false);
            }
        }

        private void WeaponReloadHandler(WeaponModule a)
        {
            // Reload raises startReload after setting isReloading, so this check passes for a
            // normal reload start and hides any flash still playing.
            if (_weaponModule.isReloading && _muzzleFlashAnimator != null)
            {
                _muzzleFlashAnimator.gameObject.SetActive(false);
            }
        }

        private void WeaponActivationHandler(WeaponModule a, bool active)
        {
            if (!active && _muzzleFlashAnimator != null)
            {
                _muzzleFlashAnimator.gameObject.SetActive(false);
            }
        }

        public void ActivateShootingFX(bool criticalShot)
        {
            Fentanor.AI.Core.Msa.Agent target = _targetModule?.targetAgent;
            // Nothing is drawn without a target whose actor and GameObject exist, or without a
            // primary bullet anchor.
            if (target == null || target.actor == null || target.actor.gameObject == null)
            {
                return;
            }

            if (_bulletAnchors[(int)WeaponSlotEnum.PRIMARY] == null)
            {
                return;
            }

            // The whole volley is skipped when it would exceed the pool: with a pool of 9,
            // bulletCount 3 and 7 bullets in flight, 7 + 3 = 10 > 9, so no bullet fires.
            if (_activeBullets.Count + _bulletCount <= _bulletPoolSize)
            {
                if (_bulletCount > 1)
                {
                    // One random angle and radius is drawn per volley and shared by all its
                    // bullets. With accuracy 0.8, Random.Range(0.8, 1) gives a radius between 0
                    // and 0.2, so higher accuracy gives a tighter spread.
                    _randomAngle = Random.Range(0f, 2f * Mathf.PI);
                    _randomRadius = 1f - Random.Range(_weaponFx.accuracy, 1f);
                }

                GameObject targetGO = target.actor.gameObject;
                // The aim height starts at the anchor's own height; a soldier config with one of
                // the three known morphologies on the target's blackboard replaces it with a fixed
                // height, lower when the target has a cover entry.
                float y = _bulletAnchors[(int)WeaponSlotEnum.PRIMARY].transform.position.y;

                Fentanor.AI.Core.Msa.Module.BlackboardModule blackboardModule = target.GetModule<Fentanor.AI.Core.Msa.Module.BlackboardModule>();
                if(blackboardModule != null)
                {
                    Fentanor.AI.Core.Msa.SmartObject cover = blackboardModule.data.Get<Fentanor.AI.Core.Msa.SmartObject>(BlackboardHelper.COVER);
                    Type.SoldierConfig soldierConfig = blackboardModule.data.Get<Type.SoldierConfig>(BlackboardHelper.SOLDIER);

                    if(soldierConfig != null)
                    {
                        if (soldierConfig.morphology == MorphologyHelper.FEM_STD)
                        {
                            y = (cover != null) ? 1.1f : 1.2f;           
                        }
                        else if (soldierConfig.morphology == MorphologyHelper.MAN_HVY)
                        {
                            y = 1.6f;
                        }
                        else if (soldierConfig.morphology == MorphologyHelper.MAN_STD)
                        {
                            y = (cover != null) ? 1.2f : 1.4f;
                        }
                    }
                }

                for (int i = 0; i < _bulletCount; ++i)
                {
                    BulletBehaviour bullet = null;
                    // Bullets are taken from the front of the inactive list; when it is empty, for
                    // example in lazy mode, a new bullet is instantiated, so the count check above
                    // also limits how many bullets can exist.
                    if (_inactiveBullets.Count > 0)
                    {
                        bullet = _inactiveBullets[0];
                        _inactiveBullets.RemoveAt(0);
                    }
                    else
                    {
                        bullet = CreateBullet();
                    }

                    _activeBullets.Add(bullet);
                    bullet.transform.position = _bulletAnchors[(int)WeaponSlotEnum.PRIMARY].transform.position;
                    bullet.transform.rotation = Quaternion.identity;

                    bullet.criticalShot = criticalShot;
                    bullet.speed = _bulletSpeed;
                    // Only the height of the end point is replaced; x and z follow the target.
                    // Without a target object the bullet aims along the anchor's forward direction
                    // out to the weapon's maxRange.
                    bullet.SetPositions(
                        _bulletAnchors[(int)WeaponSlotEnum.PRIMARY].transform.position,
                        (targetGO != null) ? new Vector3(targetGO.transform.position.x, y, targetGO.transform.position.z)
                                                : _bulletAnchors[(int)WeaponSlotEnum.PRIMARY].transform.position + _bulletAnchors[(int)WeaponSlotEnum.PRIMARY].transform.forward * _weapon.maxRange,
                        ComputeBulletOffset(i, targetGO));

                    bullet.gameObject.SetActive(true);
                }
            }
        }

        private float ComputeBulletWidth()
        {
            return (Mathf.Max(.1f, _weapon.damage - Random.Range(0f, .1f))) / _bulletCount;
        }

        private Vector3 ComputeBulletOffset(int idx, GameObject target)
        {
            // A perfectly accurate single bullet returns a zero offset; every other case offsets
            // the bullet in the plane across the aim line.
            if (_weaponFx.accuracy < 1 || _bulletCount > 1)
            {
                Vector3 targetDirection = (target != null ? Vector3.Normalize(target.transform.position - _bulletAnchors[(int)WeaponSlotEnum.PRIMARY].transform.position) : _bulletAnchors[(int)WeaponSlotEnum.PRIMARY].transform.forward);
                // Crossing the aim direction with world up gives a horizontal direction at right
                // angles to the shot, so offsets are built from this sideways axis and the up
                // axis.
                Vector3 rightDirection = Vector3.Normalize(Vector3.Cross(targetDirection, Vector3.up));

                if (_bulletCount > 1)
                {
                    // Bullets are spaced evenly on a circle and turned by the volley's random
                    // angle: with 4 bullets, idx 1 sits at π/2 + _randomAngle. The radius runs
                    // from 0.1 up to 0.45 as _randomRadius grows.
                    float angle = idx * 2f * Mathf.PI / _bulletCount + _randomAngle;
                    float modifier = .1f + .35f * _randomRadius;
                    return (rightDirection * modifier * Mathf.Cos(angle) + Vector3.up * modifier * Mathf.Sin(angle));
                }

                StatusModule statusModule = base.owner.GetModule<StatusModule>();
                if (statusModule != null && statusModule.blinded)
                {
                    // The int overload of Random.Range excludes its upper bound and returns -1, 0
                    // or 1, so a blinded shooter's bullet lands on a grid of -0.5, 0 or 0.5 on
                    // each axis.
                    return (rightDirection * 0.5f * Random.Range(-1, 2) * 1f + Vector3.up * 0.5f * Random.Range(-1, 2));
                }

                // Each axis is uniform within ±0.5 * (1 - accuracy); accuracy 0.6 gives offsets
                // between -0.2 and 0.2.
                return (rightDirection * 0.5f * Random.Range(-1f + _weaponFx.accuracy, 1f - _weaponFx.accuracy) * 1f +
                        Vector3.up * 0.5f * Random.Range(-1f + _weaponFx.accuracy, 1f - _weaponFx.accuracy));
            }

            return Vector3.zero;
        }
    }
}
