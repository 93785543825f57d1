/*
 * Drives the app's loading screen for scene loads started through SceneModel. Each async operation
 * registers a load with LoadingService and holds scene activation. A LoadGame coroutine turns
 * elapsed time and async progress into a percentage, and the service's progression signal fills
 * the load image. In the LOADING application state the player must tap to activate the scene;
 * otherwise activation happens automatically with a fade. In TUTORIAL_READY the screen stays up
 * until the battle reaches arena setup, when CloseBattleLoading fades it out and stops the load.
 */
using Jalratix;
using ValmetecHistory.Model;
using Valmetec.Model;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Tool;
using CyneTor.Type;
using CyneTor.Type.Enum;
using Valmetec.View;
using RenleTia;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CyneTor.View
{
    public class LoadingAppView : AbstractView
    {
        [SerializeField]
        private GameObject _root;

        [SerializeField]
        private GameObject _progressBarParent;

        [SerializeField]
        private GameObject _progressBar;

        [SerializeField]
        private GameObject _loadingText;

        [SerializeField]
        private GameObject _warningText;

        [SerializeField]
        private Image _battleLoadingBackground;

        [SerializeField]
        private Image _loadingBackground;

        [SerializeField]
        private CustomText _progressText;

        [SerializeField]
        private CustomText _tapToStartText;

        [SerializeField]
        private SF_BasicButton _tapToStart;

        [SerializeField]
        private Image _loadImage;

        private LoadingService _loadingService;

        private ApplicationStateHistoryModel _applicationStateHistoryModel;

        private SceneModel _sceneModel;

        private BattleModel _battleModel;

        private float _loadingTime;

        /// <summary>
        /// Id returned by LoadingService.StartLoading for the current load; uint.MaxValue until the
        /// first async operation arrives.
        /// </summary>
        private uint _loadId = uint.MaxValue;

        /// <summary>
        /// Last application state id seen; it chooses which loading flow a new async operation
        /// gets.
        /// </summary>
        private int _currentStateEnum = 1;

        private const float MINIMUM_LOADING_TIME = 0.5f;
        private const float MAXIMUM_LOADING_PROGRESS = 0.9f;
        private const float FADE_OUT_TIME = 0.2f;
        /// <summary>
        /// Percentage the time ramp reaches at MINIMUM_LOADING_TIME, equal to
        /// MAXIMUM_LOADING_PROGRESS expressed in percent.
        /// </summary>
        private const float MAX_LOADING_BEFORE_ALLOW_ACTIVATION = 90.0f;

        public LoadingAppView()
        {

        }

        public override void Initialize()
        {
            _loadingService = GetService<LoadingService>(this);
            _applicationStateHistoryModel = GetModel<ApplicationStateHistoryModel>(this);
            _sceneModel = GetModel<SceneModel>(this);
            _battleModel = GetModel<BattleModel>(this);

            _sceneModel.asyncOperationStarted.Bind(AsyncOperationHandler);
            _battleModel.battleStateChanged.Bind(OnBattleStateChange);

            _loadingService.stateChanged.Bind(OnStateChange);
            _loadingService.progressionChanged.Bind(OnProgressionChanged);
        }


        public override void InitializationComplete()
        {
            _tapToStart.onClick.AddListener(TapToStart);

            _applicationStateHistoryModel.applicationStateChanged.Bind(ApplicationStateChangedHandler);
            // Runs the handler once with the current state, so the screen matches it before any
            // change is signalled.
            ApplicationStateChangedHandler(_applicationStateHistoryModel.currentStateId);
        }


        private void ApplicationStateChangedHandler(int state)
        {
            _currentStateEnum = state;

            if(state == (int)ApplicationStateEnum.BOOMKIDS)
            {
                _progressBarParent.SetActive(true);
                _loadingText.SetActive(false);
                _root.SetActive(true);
            }

            else if(state == (int)ApplicationStateEnum.MENU)
            {
                _root.SetActive(false);
            }

            else if(state == (int)ApplicationStateEnum.TUTORIAL_READY)
            {
                _root.SetActive(true);
                _loadingText.SetActive(true);
                _progressBarParent.SetActive(false);
                _battleLoadingBackground.gameObject.SetActive(true);
                // A zero duration makes the alpha jump to fully opaque, undoing any earlier
                // fade-out.
                _battleLoadingBackground.CrossFadeAlpha(1.0f, 0.0f, false);
            }
        }


        private void OnBattleStateChange(BattleStateEnum state)
        {
            if(state == BattleStateEnum.ARENA_SETUP)
            {
                StartCoroutine(CloseBattleLoading());
            }
        }


        private void AsyncOperationHandler(AsyncOperation asyncOperation)
        {
            _loadId = _loadingService.StartLoading();

            // Tutorial loads are registered with the service but keep their activation setting;
            // CloseBattleLoading, not LoadGame, ends them at arena setup.
            if(_currentStateEnum == (int)ApplicationStateEnum.TUTORIAL_READY)
            {
                return;    
            }

            // Unity holds an async scene load at 0.9 progress while activation is disallowed,
            // which is why progress is divided by MAXIMUM_LOADING_PROGRESS.
            asyncOperation.allowSceneActivation = false;

            _loadingTime = Time.time;

            if(_currentStateEnum == (int)ApplicationStateEnum.LOADING)
            {
                _loadingText.SetActive(false);
                _progressBarParent.SetActive(true);
                _loadingBackground.color = CustomColorHelper.PUR_WHITE;
            }
            else
            {
                _loadingText.SetActive(true);
                _progressBarParent.SetActive(false);
                _loadingBackground.sprite = null;
                _loadingBackground.color = CustomColorHelper.PUR_BLACK;
            }

            StartCoroutine(LoadGame());
        }


        private IEnumerator LoadGame()
        {
            float elapsedTime = 0.0f;
            float progress = 0.0f;

            // Loops once per frame until the scene load completes, which happens only after
            // activation is allowed here or in TapToStart.
            while(!_sceneModel.currentAsyncLoading.isDone)
            {
                // Example: at 0.25 s with async progress 0.45, the ramp gives 0.25*90/0.5/100 =
                // 0.45 and async gives 0.5, so progress is 0.45. After 0.5 s progress is
                // async/0.9, which reaches 1.0 when Unity holds at 0.9.
                elapsedTime = Time.time - _loadingTime;

                // If elapsed time > minimum time, progress equals async progression
                progress = elapsedTime > MINIMUM_LOADING_TIME ? _sceneModel.currentAsyncLoading.progress / MAXIMUM_LOADING_PROGRESS :
                    // Else progress gets elapsed time progression
                    Mathf.Min((elapsedTime * MAX_LOADING_BEFORE_ALLOW_ACTIVATION / MINIMUM_LOADING_TIME) / 100.0f, _sceneModel.currentAsyncLoading.progress / MAXIMUM_LOADING_PROGRESS);

                UpdateProgress(progress);

                if(progress >= 1.0f)
                {
                    // In LOADING the bar is replaced by the tap prompt, and the loop keeps
                    // spinning until TapToStart allows activation; this block repeats every frame
                    // meanwhile.
                    if(_currentStateEnum == (int)ApplicationStateEnum.LOADING)
                    {
                        _tapToStartText.gameObject.SetActive(true);
                        _progressBar.SetActive(false);
                        _progressText.gameObject.SetActive(false);
                        _warningText.gameObject.SetActive(false);
                        _loadImage.color = Color.green;
                    }
                    else
                    {
                        _sceneModel.currentAsyncLoading.allowSceneActivation = true;
                        _progressBarParent.SetActive(false);
                        _loadingText.gameObject.SetActive(false);
                        _loadingBackground.CrossFadeAlpha(0.0f, FADE_OUT_TIME, false);
                        // Waits for the fade before hiding the root, so the fade is visible.
                        yield return new WaitForSeconds(FADE_OUT_TIME);
                        _root.SetActive(false);
                    }
                }

                yield return null;
            }

            // Reports completion and releases the load id once the scene is done.
            _loadingService.UpdateLoadingProgression(_loadId, 1.0f);
            _loadingService.StopLoading(_loadId);
        }


		private IEnumerator CloseBattleLoading()
		{
            // Allows activation of the held load, then fades both backgrounds before hiding the
            // screen and finishing the load id.
            _sceneModel.currentAsyncLoading.allowSceneActivation = true;
            _progressBarParent.SetActive(false);
            _loadingText.gameObject.SetActive(false);
            _loadingBackground.CrossFadeAlpha(0.0f, FADE_OUT_TIME, false);
            _battleLoadingBackground.CrossFadeAlpha(0.0f, FADE_OUT_TIME, false);
            yield return new WaitForSeconds(FADE_OUT_TIME);
            _root.SetActive(false);
            _loadingService.UpdateLoadingProgression(_loadId, 1.0f);
            _loadingService.StopLoading(_loadId);
		}


        private void OnStateChange(uint a, LoadingStateEnum state)
        {
            if(state == LoadingStateEnum.STARTED)
            {
                _root.SetActive(true);
                // A zero-duration fade restores full background opacity after an earlier fade-out
                // left it transparent.
                _loadingBackground.CrossFadeAlpha(1.0f, 0.0f, false);
            }
        }


        private void OnProgressionChanged(uint a, float progress)
        {
            _loadImage.fillAmount = progress;
        }


        private void TapToStart(int a)
        {
            float elapsedTime = 0.0f;

            elapsedTime = Time.time - _loadingTime;

            // Taps that arrive before MINIMUM_LOADING_TIME has passed since the load began are
            // ignored.
            if(elapsedTime >= MINIMUM_LOADING_TIME)
            {
                _sceneModel.currentAsyncLoading.allowSceneActivation = true;
                _root.SetActive(false);
            }
            else
            {
                return;
            }
        }


        private void UpdateProgress(float progress)
        {
            _loadingService.UpdateLoadingProgression(_loadId, progress);
            // Example: progress 0.456 shows as 45 followed by KeywordHelper.PERCENT, since the
            // cast truncates.
            _progressText.text = (int)(progress * 100.0f) + KeywordHelper.PERCENT;
        }
    }
}
