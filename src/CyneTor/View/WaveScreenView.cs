/*
 * Shows a wave banner during battle and moves it through a small state machine: hidden, shown,
 * fading in, fading out, and waiting for the fight to end. Battle state changes start a
 * transition. Each time the timer stops, the banner moves to the next state, and during fades the
 * timer ticks set the alpha of the text and background. Initialize must run before
 * InitializationComplete, because the second one uses the models and renderers cached by the
 * first. InitializationComplete then binds the signals and replays the current states. Timers run
 * against the environment tracked from EnvironmentManager.
 */
using Fentanor.AI.Core.Msa;
using Valmetec.View;
using ValmetecHistory.Model;
using ValmetecLang.Service;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Model;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using CyneTor.Type.Enum;

namespace CyneTor.View
{
    public class WaveScreenView : AbstractView
    {
        /// <summary>
        /// ChangeState only starts a timer for a positive duration, so a zero or negative value
        /// here skips the timer and its stopped callback, and the state chain does not advance past
        /// that step.
        /// </summary>
        [SerializeField] private float	_fadeDuration;
        [SerializeField] private float	_screenDuration;
        [SerializeField] private float	_endFightDuration;
        [SerializeField] private GameObject _root;

        [SerializeField] private Text       _waveText;
        [SerializeField] private Image      _backgroundImage;

		private Environment	_environment;
        private Timer		_timer;

        /// <summary>
        /// Alpha is written straight onto these cached renderers rather than through the Graphic
        /// colours.
        /// </summary>
        private CanvasRenderer	_waveTextRenderer;
        private CanvasRenderer	_backgroundRenderer;

        private WaveScreenStateEnum _state = WaveScreenStateEnum.HIDDEN;
        /// <summary>
        /// StartTimer reads this to decide whether to bind the tick handler, so _state must be set
        /// before a timer starts.
        /// </summary>
        private bool _isFading { get { return _state == WaveScreenStateEnum.FADING_IN || _state == WaveScreenStateEnum.FADING_OUT; } }

        private BattleModel _battleModel;
        private ApplicationStateHistoryModel _applicationStateHistoryModel;
        private LangService _langService;

        public override void Initialize()
        {
            _battleModel					= WaitModel<BattleModel>();
            _applicationStateHistoryModel	= GetModel<ApplicationStateHistoryModel>(this);
            _langService					= GetService<LangService>(this);

            WaitModel<ValmetecLang.Model.LangModel>();

            _waveTextRenderer       = _waveText.canvasRenderer;
            _backgroundRenderer     = _backgroundImage.canvasRenderer;
            // Only the text starts transparent. The background keeps its authored alpha until a
            // SHOWN or HIDDEN state sets it.
            SetAlpha(_waveTextRenderer, 0f);
        }

        public override void InitializationComplete()
        {
            EnvironmentManager.instance.environmentAdded.Bind(OnEnvironmentAdded);
            EnvironmentManager.instance.environmentRemoved.Bind(OnEnvironmentRemoved);
            // Environment 0 may already exist before the bind, and its added signal would then
            // never fire, so it is picked up directly.
            if (EnvironmentManager.instance.GetEnvironment(0) != null)
                OnEnvironmentAdded(0);

            _battleModel.battleStateChanged.Bind(BattleStateChangedHandler);

            _applicationStateHistoryModel.applicationStateChanged.Bind(ApplicationStateChangedHandler);

            // Replaying the current values makes the view match models that were already
            // mid-battle before this view was ready.
            BattleStateChangedHandler(_battleModel.battleState);
            ApplicationStateChangedHandler(_applicationStateHistoryModel.currentStateId);
        }

        private void OnEnvironmentAdded(int index)
        {
            _environment = EnvironmentManager.instance.GetEnvironment(index);
        }

        private void OnEnvironmentRemoved(int index)
        {
            _environment = null;
        }

        private void ApplicationStateChangedHandler(int applicationState)
        {
            // The whole banner is active only while the application state is BATTLE.
            _root.gameObject.SetActive(applicationState == (int)ApplicationStateEnum.BATTLE);
        }

        private void BattleStateChangedHandler(BattleStateEnum battleState)
        {
            if (battleState == BattleStateEnum.ARENA_SETUP)
            {
                // Arena setup shows the banner at full alpha at once and announces it, with no
                // fade in.
                SetWaveText(_battleModel.waveIndex);
                ChangeState(WaveScreenStateEnum.SHOWN, _screenDuration, WaveScreenEvent.WAVE_SCREEN_SHOWN);
            }
            else if (battleState == BattleStateEnum.END_WAVE)
            {
                // The text is cleared and only refilled when the battle is won and waves remain.
                // After a loss or the last wave, the banner fades in with only its background.
                _waveText.text = string.Empty;
                if (!_battleModel.hasNoWaveLeft && _battleModel.battleWon)
                    SetWaveText(_battleModel.waveIndex);
                // No event is sent here. After _endFightDuration the timer moves the banner to
                // FADING_IN.
                ChangeState(WaveScreenStateEnum.WAIT_FOR_FIGHT_END, _endFightDuration);
            }
            else if (battleState == BattleStateEnum.START_WAVE && (_timer == null || !_timer.isRunning))
            {
                ChangeState(WaveScreenStateEnum.FADING_OUT, _fadeDuration, WaveScreenEvent.WAVE_SCREEN_ENDED);
            }
        }

        private void SetWaveText(int waveIndex)
        {
            // The localized WAVE text has {:Quantity} replaced by the 1-based wave number padded
            // to two digits: index 0 gives "01", 11 gives "12", and 99 gives "100", because "00"
            // pads but never truncates.
            StringBuilder subTitleBuilder = new StringBuilder(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "WAVE"));
            subTitleBuilder = subTitleBuilder.Replace("{:Quantity}", (waveIndex + 1).ToString("00"));

            _waveText.text = subTitleBuilder.ToString().ToUpper();
        }

        /// <summary>
        /// The defaults mean no timer (float.MinValue) and no event (-1).
        /// </summary>
        private void ChangeState(WaveScreenStateEnum state, float duration = float.MinValue, int eventId = -1)
        {
            _state = state;

            if (duration > 0f)
                StartTimer(duration);

            // The event goes out before any alpha change below.
            if (eventId > -1)
                Dispatcher.Dispatch(new WaveScreenEvent(eventId));

            // Only SHOWN and HIDDEN set alpha at once. Fading states change alpha through ticks,
            // and WAIT_FOR_FIGHT_END leaves it as it is.
            if (state == WaveScreenStateEnum.SHOWN)
            {
                SetAlpha(_waveTextRenderer, 1f);
                SetAlpha(_backgroundRenderer, 1f);
            }
            else if (state == WaveScreenStateEnum.HIDDEN)
            {
                SetAlpha(_waveTextRenderer, 0f);
                SetAlpha(_backgroundRenderer, 0f);
            }
        }

        private void StartTimer(float duration)
        {
            // The previous timer is torn down so that only one timer drives the state at a time.
            if (_timer != null)
            {
                _timer.Dispose();
                _timer.Stop();
            }

            _timer = new Timer(duration, 0.1f, false, _environment);
            _timer.stopped.Bind(OnTimerStopped);
            if (_isFading)
                _timer.ticked.Bind(OnTimerTicked);
            _timer.Start();
        }

        private void OnTimerTicked(Timer timer)
        {
            // Fading in uses totalTime/time and fading out uses its complement. For example, time
            // 0.5 and totalTime 0.2 give 0.4 when fading in and 0.6 when fading out.
            float alpha = 0f;
            if (_state == WaveScreenStateEnum.FADING_IN)
                alpha = timer.totalTime / timer.time;
            else
                alpha = (timer.time - timer.totalTime) / timer.time;

            SetAlpha(_waveTextRenderer, alpha);
            SetAlpha(_backgroundRenderer, alpha);
        }

        /// <summary>
        /// WAIT_FOR_FIGHT_END leads to FADING_IN, then to SHOWN with its event. SHOWN then goes to
        /// HIDDEN if the battle is NOT_RUNNING, or to FADING_OUT if it is START_WAVE. Any other
        /// battle state leaves SHOWN with no timer. The end of FADING_OUT only dispatches HIDDEN;
        /// it does not change the state or the alpha.
        /// </summary>
        private void OnTimerStopped(Timer timer)
        {
            if (_state == WaveScreenStateEnum.WAIT_FOR_FIGHT_END)
                ChangeState(WaveScreenStateEnum.FADING_IN, _fadeDuration);
            else if (_state == WaveScreenStateEnum.FADING_IN)
                ChangeState(WaveScreenStateEnum.SHOWN, _screenDuration, WaveScreenEvent.WAVE_SCREEN_SHOWN);
            else if (_state == WaveScreenStateEnum.SHOWN)
            {
                if (_battleModel.battleState == BattleStateEnum.NOT_RUNNING)
                    ChangeState(WaveScreenStateEnum.HIDDEN, float.MinValue);
                else if (_battleModel.battleState == BattleStateEnum.START_WAVE)
                    ChangeState(WaveScreenStateEnum.FADING_OUT, _fadeDuration, WaveScreenEvent.WAVE_SCREEN_ENDED);
            }
            else if (_state == WaveScreenStateEnum.FADING_OUT)
                Dispatcher.Dispatch(new WaveScreenEvent(WaveScreenEvent.WAVE_SCREEN_HIDDEN));
        }

        /// <summary>
        /// Only the alpha channel changes; the renderer's RGB is kept.
        /// </summary>
        private void SetAlpha(CanvasRenderer renderer, float alpha)
        {
            Color color = renderer.GetColor();
            color.a = alpha;
            renderer.SetColor(color);
        }

        /// <summary>
        /// Releases the current timer, if any. The state and alpha are left as they are.
        /// </summary>
        public void Dispose()
        {
            if (_timer != null)
                _timer.Dispose();
        }
    }
}
