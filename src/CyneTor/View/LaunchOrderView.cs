/*
 * Builds and drives the row of order buttons shown during a battle. Battle state changes create or
 * reuse one button per selected order at arena setup and hide them, resolve the supervisor agent
 * at wave start, and lock everything at battle end. When the wave screen is hidden, a display
 * timer reveals the buttons and, on stopping, resumes the battle. Button input becomes dispatched
 * order events, while the orders model's per-index signals drive the button visuals; _idToIndex
 * maps each order id to its button index so both directions agree.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.Tag;
using RenleTia;
using Valmetec.Event;
using Valmetec.View;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Type;
using System.Collections.Generic;
using UnityEngine;

namespace CyneTor.View
{
    using SF = CyneTor;
    using UC = CyneTor.UnityComponent;

	public class LaunchOrderView : AbstractView
    {
        [SerializeField]
        private SF.Type.LaunchOrderButton _launchOrderButtonPrefab;

        /// <summary>
        /// Buttons are created lazily and kept across battles; entry i belongs to the order at
        /// selectedIds[i].
        /// </summary>
        private List<SF.Type.LaunchOrderButton> _launchOrderButtons;

        /// <summary>
        /// Rebuilt at every arena setup from the selected order ids; lookups throw for an id not
        /// selected in the current setup.
        /// </summary>
        private Dictionary<uint, int> _idToIndex;

        /// <summary>
        /// Number of order slots, read from constants; every loop over the buttons assumes the list
        /// holds at least this many entries.
        /// </summary>
        private int _orderCount;

        private BattlePauseService _battlePauseService;
        private TutorialService _tutorialService;
        private OrdersModel _ordersModel;
        private BattleModel _battleModel;
        private ConstantModel _constantModel;
        private Environment _environment;

        private ArchetypeModule _orderSupervisorArchetypeModule;
        /// <summary>
        /// Created once on the first wave-screen hide and reused. It is cleared only after a stop
        /// that follows one of the listed tutorial chains, so the next hide builds it again with a
        /// newly chosen delay.
        /// </summary>
        private Timer _displayTimer;
        private readonly float TIME_TICK = 0.033333335f;
        private readonly string KEY_ORDER_SUPERVISOR = "OrderSupervisor";

        private float _splashDuration;

        /// <summary>
        /// Tutorial chain ids that, when last played, switch the display timer to the tutorial
        /// duration.
        /// </summary>
        private readonly List<uint> ORDER_PREVIOUS_TUTORIAL_IDS = new List<uint> { 3653417866, 1112916846 };

        public LaunchOrderView()
        {
            _launchOrderButtons = new List<SF.Type.LaunchOrderButton>();
            _idToIndex = new Dictionary<uint, int>();
        }

        public override void Initialize()
        {
            _battlePauseService = this.GetService<BattlePauseService>();
            _tutorialService = this.GetService<TutorialService>();
            _ordersModel = this.GetModel<OrdersModel>();
            _battleModel = this.GetModel<BattleModel>();
            _constantModel = this.WaitModel<ConstantModel>();
        }

        public override void InitializationComplete()
        {
            // Uses the environment on layer 0 if it already exists; otherwise the first
            // environment added later, on whichever layer, is taken.
            _environment = EnvironmentManager.instance.GetEnvironment(0);

            if (_environment == null)
            {
                EnvironmentManager.instance.environmentAdded.Bind(OnEnvironmentAdded);
            }

            _battleModel.battleStateChanged.Bind(BattleStateChangedHandler);
            _battleModel.waveScreenHidden.Bind(WaveScreenHiddenHandler);

            // The constant value is truncated to int, e.g. 2.0 gives 2 order slots.
            _orderCount = (int)_constantModel.idToConstant[ConstantIdHelper.ORDER_COUNT];
            _splashDuration = _constantModel.idToConstant[ConstantIdHelper.ORDER_SPLASH_DURATION];
        }

        private void OnEnvironmentAdded(int layer)
        {
            _environment = EnvironmentManager.instance.GetEnvironment(layer);
            // Unbound after the first call so later environments do not replace the chosen one.
            EnvironmentManager.instance.environmentAdded.Unbind(OnEnvironmentAdded);
        }

        private void BattleStateChangedHandler(BattleStateEnum battleState)
        {
            if (battleState == BattleStateEnum.ARENA_SETUP)
            {
                // Buttons are set up and then hidden; they become visible only through the display
                // timer.
                InitializeButtons();

                for(int i = 0; i < _orderCount; i++)
                {
                    HideButton(i);
                }
            }
            else if (battleState == BattleStateEnum.START_WAVE)
            {
                // Resolved once per battle; cleared at BATTLE_END so the next battle looks it up
                // again.
                GetSupervisorAgent();

                for(int i = 0; i < _orderCount; i++)
                {
                    _launchOrderButtons[i].HideCooldownOverEffect();
                }
            }
            else if(battleState == BattleStateEnum.BATTLE_END)
            {
                _orderSupervisorArchetypeModule = null;

                for (int i = 0; i < _orderCount; i++)
                {
                    // Each slot is locked through a dispatched event and its fill emptied.
                    Dispatcher.Dispatch(new OrderBoolEvent(OrderBoolEvent.ORDER_LOCK, i, true));
                    _launchOrderButtons[i].foregroundFillImage.fillAmount = 0.0f;
                }
            }
        }

        private void GetSupervisorAgent()
        {
            if (_orderSupervisorArchetypeModule != null)
            {
                return;
            }

            // Requires an agent tagged OrderSupervisor in the chosen environment when a wave
            // starts.
            Agent supervisor = _environment.GetAgentByTag(KEY_ORDER_SUPERVISOR);
            _orderSupervisorArchetypeModule = supervisor.GetModule<ArchetypeModule>();
        }

        private void WaveScreenHiddenHandler(bool isHidden)
        {
            // The timer's signals are bound only here, on creation, so reusing the timer never
            // binds a handler twice. The isHidden value is not read, and every call restarts the
            // timer.
            if (_displayTimer == null)
            {
                float delay = _constantModel.idToConstant[ConstantIdHelper.ORDER_DISPLAY_DELAY_DURATION];
                if (ORDER_PREVIOUS_TUTORIAL_IDS.Contains(_tutorialService.lastTutorialChainId))
                {
                    delay = _constantModel.idToConstant[ConstantIdHelper.ORDER_TUTORIAL_DISPLAY_DURATION];
                }
                _displayTimer = new Timer(delay, TIME_TICK, false, _environment);

                _displayTimer.ticked.Bind(DisplayTimerStoppedHandler);
                _displayTimer.stopped.Bind(AvailabilityTimerStoppedHandler);
            }
          
            _displayTimer.Start();
        }

        /// <summary>
        /// Bound to the timer's tick, despite its name. Whenever timer.time is below the
        /// ORDER_DISPLAY_DELAY_DURATION constant, the tick does nothing; otherwise every slot's
        /// button is shown.
        /// </summary>
        private void DisplayTimerStoppedHandler(Timer timer)
        {
            if (timer.time < _constantModel.idToConstant[ConstantIdHelper.ORDER_DISPLAY_DELAY_DURATION]) return;
            for (int i = 0; i < _orderCount; i++)
            {
              DisplayButton(i);
            }
        }

        /// <summary>
        /// Bound to the timer's stop. Dispatches RESUME_BATTLE every time, and after a listed
        /// tutorial chain also drops the timer.
        /// </summary>
        private void AvailabilityTimerStoppedHandler(Timer timer)
        {
            if (ORDER_PREVIOUS_TUTORIAL_IDS.Contains(_tutorialService.lastTutorialChainId))
            {
                _displayTimer = null;
            }
          Dispatcher.Dispatch(new OrderEvent(OrderEvent.RESUME_BATTLE));
        }

        /// <summary>
        /// Clears and refills the id map for the current selection. A new button is instantiated
        /// only when the list has exactly i entries, so later setups reuse earlier buttons along
        /// with their button-signal bindings. Each slot ends with a lock dispatch.
        /// </summary>
        private void InitializeButtons()
        {
            _idToIndex.Clear();

            for (int i = 0; i < _orderCount; i++)
            {
                uint orderId = _ordersModel.selectedIds[i];
                _idToIndex[orderId] = i;

                if (_launchOrderButtons.Count == i)
                {
                    _launchOrderButtons.Add(Instantiate(_launchOrderButtonPrefab).GetComponent<SF.Type.LaunchOrderButton>());
                    _launchOrderButtons[i].transform.SetParent(transform);
                    _launchOrderButtons[i].transform.localScale = Vector3.one;

                    _launchOrderButtons[i].pressed.Bind(OnButtonPressed);
                    _launchOrderButtons[i].released.Bind(OnButtonReleased);
                    _launchOrderButtons[i].clicked.Bind(OnButtonClick);
                }

                // The first button is registered for tutorials with the battle_first_order prefix
                // and its own rect as the hit zone.
                if(i == 0)
                {
                    _launchOrderButtons[i].gameObject.AddComponent<RegisterButtonView>();
                    TutorialElementView tutorialElementLaunchOrder = _launchOrderButtons[i].gameObject.AddComponent<TutorialElementView>();
                    tutorialElementLaunchOrder.prefix = "battle_first_order";
                    tutorialElementLaunchOrder.isStatic = true;
                    tutorialElementLaunchOrder.hitZones = new List<RectTransform> { _launchOrderButtons[i].transform as RectTransform};
                    tutorialElementLaunchOrder.canvasRenderMode = RenderMode.ScreenSpaceOverlay;
                    tutorialElementLaunchOrder.Initialize();
                }

                _launchOrderButtons[i].orderId = orderId;
                _launchOrderButtons[i].orderIconImage.sprite = _ordersModel.GetConfigByIndex(i).sprite;
                // Fill starts full; timer ticks then drain it or refill it.
                _launchOrderButtons[i].foregroundFillImage.fillAmount = 1.0f;

                _ordersModel.GetOrderLocked(i).Bind(OnOrderLocked);
                _ordersModel.GetOrderShowed(i).Bind(OnOrderShowed);
                _ordersModel.GetOrderStateChange(i).Bind(OnOrderStateChanged);
                _ordersModel.GetOrderTimerTicked(i).Bind(OnOrderTimerTicked);
                _ordersModel.GetOrderTimerStopped(i).Bind(OnOrderTimerStopped);

                Dispatcher.Dispatch(new OrderBoolEvent(OrderBoolEvent.ORDER_LOCK, i, true));
            }
        }

        private void OnOrderLocked(OrderConfig config, bool isLocked)
        {
            int index = _idToIndex[config.id];

            if(isLocked == true)
            {
                LockButton(index);
            }
            else
            {
                UnlockButton(index);
            }
        }

        private void OnButtonPressed(uint id)
        {
            Dispatcher.Dispatch(new OrderBoolEvent(OrderBoolEvent.ORDER_SHOW, _idToIndex[id], true));
        }

        private void OnButtonReleased(uint id)
        {
            Dispatcher.Dispatch(new OrderBoolEvent(OrderBoolEvent.ORDER_SHOW, _idToIndex[id], false));
        }

        private void OnButtonClick(uint id)
        {
            Dispatcher.Dispatch(new OrderStateEvent(OrderStateEvent.CHANGE_STATE, _idToIndex[id], OrderStateEnum.INIT));
        }

        private void OnOrderShowed(OrderConfig config, bool isShowed)
        {
            int index = _idToIndex[config.id];

            if (isShowed == true)
            {
                _launchOrderButtons[index].Hold(true);
            }
            else
            {
                _launchOrderButtons[index].Hold(false);
            }
        }

        private void OnOrderStateChanged(OrderConfig config, OrderStateEnum state)
        {
            int index = _idToIndex[config.id];

            // The partner slot: index 0 pairs with 1, and every other index pairs with 0.
            int otherIndex = (index == 0) ? 1 : 0;

            // INIT marks this button active and locks the partner, SPLASH releases the hold and
            // starts the splash pause, and COOLDOWN unlocks the partner. Other states change
            // nothing here.
            if (state == OrderStateEnum.INIT)
            {
                _launchOrderButtons[index].ChangeState((int)SF.Type.LaunchOrderButton.ButtonStateEnum.ACTIVE);
                Dispatcher.Dispatch(new OrderBoolEvent(OrderBoolEvent.ORDER_LOCK, otherIndex, true));
            }
            else if (state == OrderStateEnum.SPLASH)
            {
                _launchOrderButtons[index].Hold(false);
                StartOrderSplash(config);
            }
            else if(state == OrderStateEnum.COOLDOWN)
            {
                Dispatcher.Dispatch(new OrderBoolEvent(OrderBoolEvent.ORDER_LOCK, otherIndex, false));
            }
        }

        private void StartOrderSplash(OrderConfig config)
        {
            // Pauses the battle for the splash duration and waits for the next paused-state
            // notification.
            _battlePauseService.PauseBattle(_splashDuration);
            _battleModel.paused.Bind(OnBattlePauseChanged);
        }

        /// <summary>
        /// One-shot: unbinds itself on the first paused change, whatever its value. It then moves
        /// the currently playing order, taken from the model rather than from the splash config, to
        /// ACTIVE.
        /// </summary>
        private void OnBattlePauseChanged(bool isPaused)
        {
            _battleModel.paused.Unbind(OnBattlePauseChanged);
            Dispatcher.Dispatch(new OrderStateEvent(OrderStateEvent.CHANGE_STATE, _ordersModel.currentPlayingOrderIndex, OrderStateEnum.ACTIVE));
        }

        private void OnOrderTimerTicked(OrderConfig config, Timer timer)
        {
            int index = _idToIndex[config.id];
            OrderStateEnum state = _ordersModel.GetOrderState(index);

            // For a totalTime/time ratio of 0.25, ACTIVE shows 0.75 remaining and COOLDOWN shows
            // 0.25 refilled. Other states leave the fill as is.
            if(state == OrderStateEnum.ACTIVE)
            {
               _launchOrderButtons[index].foregroundFillImage.fillAmount = 1.0f - (timer.totalTime / timer.time);
            }
            else if(state == OrderStateEnum.COOLDOWN)
            {
                _launchOrderButtons[index].foregroundFillImage.fillAmount = (timer.totalTime / timer.time);
            }
        }

        private void OnOrderTimerStopped(OrderConfig config, Timer timer)
        {
            int index = _idToIndex[config.id];
            OrderStateEnum state = _ordersModel.GetOrderState(index);
            // The cooldown-over feedback starts only when the order is READY at the time the timer
            // stops.
            if (state == OrderStateEnum.READY)
            {
                _launchOrderButtons[index].StartCooldownOverFeedback();
            }
        }

        private void LockButton(int index)
        {
            _launchOrderButtons[index].Hold(false);
            _launchOrderButtons[index].ChangeState((int)SF.Type.LaunchOrderButton.ButtonStateEnum.LOCKED);
        }

        private void UnlockButton(int index)
        {
            // An unlock during COOLDOWN is ignored, so the button keeps its current state.
            OrderStateEnum state = _ordersModel.GetOrderState(index);
            if (state == OrderStateEnum.COOLDOWN)
            {
                return;
            }

            _launchOrderButtons[index].ChangeState((int)SF.Type.LaunchOrderButton.ButtonStateEnum.READY);
        }

        private void DisplayButton(int buttonIndex)
        {
          _launchOrderButtons[buttonIndex].gameObject.SetActive(true);
        }

        private void HideButton(int index)
        {
            // Buttons may not exist yet if no setup built them; a warning is logged instead of
            // indexing past the list.
            if(index < _launchOrderButtons.Count)
            {
                _launchOrderButtons[index].gameObject.SetActive(false);
            }
            else
            {
                Debug.LogWarning("Cannot hide launch order buttons " + index + " because it was not set.");
            }
        }
        /// <summary>
        /// Public teardown, separate from Unity's OnDestroy: disposes the display timer and unbinds
        /// the battle and per-slot handlers. The slot loop needs the button list to hold
        /// _orderCount entries, so it assumes InitializeButtons has run.
        /// </summary>
        public void Destroy()
        {
            if (_displayTimer != null)
            {
                _displayTimer.Dispose();
            }

            if (_battleModel != null)
            {
                if (_battleModel.battleStateChanged.HasCallback(BattleStateChangedHandler)) {
                    _battleModel.battleStateChanged.Unbind(BattleStateChangedHandler);
                }

                if (_battleModel.waveScreenHidden.HasCallback(WaveScreenHiddenHandler))
                {
                    _battleModel.waveScreenHidden.Unbind(WaveScreenHiddenHandler);
                }
            }

            for (int i = 0; i < _orderCount; i++)
            {
                _launchOrderButtons[i].pressed.Unbind(OnButtonPressed);
                _launchOrderButtons[i].released.Unbind(OnButtonReleased);
                _launchOrderButtons[i].clicked.Unbind(OnButtonClick);

                _ordersModel.GetOrderLocked(i).Unbind(OnOrderLocked);
                _ordersModel.GetOrderShowed(i).Unbind(OnOrderShowed);
                _ordersModel.GetOrderStateChange(i).Unbind(OnOrderStateChanged);
                _ordersModel.GetOrderTimerTicked(i).Unbind(OnOrderTimerTicked);
                _ordersModel.GetOrderTimerStopped(i).Unbind(OnOrderTimerStopped);
            }

            
        }
    }
}
