/*
 * Runtime state of one order: a READY, ACTIVE, COOLDOWN cycle driven by one timer, a lock counter,
 * and a shown flag driven by a second timer. Both timers are created on environment layer 0 if it
 * exists at construction, recreated for any environment that is added later, and disposed when one
 * is removed. StartTimer and StartShowTimer therefore need an environment to exist.
 * ChangeState(ACTIVE) runs the duration timer; when it stops, the order enters COOLDOWN, which
 * adds a lock and runs the cooldown timer; that timer's stop returns the order to READY and
 * releases the lock.
 */
using System;
using Fentanor.AI.Core.Msa;
using Signal;
using UnityEngine;
using CyneTor.Enum;

namespace CyneTor.Type
{
    public class Order
    {
        /// <summary> The tick rate for an order's timer </summary>
        private const float TICK_RATE = 1.0f / 30.0f;

        private bool _isShowed = false;
        /// <summary>
        /// Net count of Lock(true) calls minus Lock(false) calls. It never goes below zero because
        /// Lock(false) at zero returns early.
        /// </summary>
        private int _lockCount = 0;
        private Timer _timer;
        private Timer _showTimer;

        public OrderConfig config = null;
        public uint mainAgentId;
        /// <summary>
        /// Time the show timer is set to before OnShowTimerStopped may mark the order as shown.
        /// </summary>
        public float showThreshold;
        private OrderStateEnum _state = OrderStateEnum.READY;

        private Signal<OrderConfig, OrderStateEnum> _stateChanged = new Signal<OrderConfig, OrderStateEnum>();
        private Signal<OrderConfig, Timer> _timerTicked = new Signal<OrderConfig, Timer>();
        private Signal<OrderConfig, Timer> _timerStopped = new Signal<OrderConfig, Timer>();
        private Signal<OrderConfig, bool> _showed = new Signal<OrderConfig, bool>();
        private Signal<OrderConfig, bool> _locked = new Signal<OrderConfig, bool>();

        public OrderStateEnum state
        {
            get { return _state; }
        }

        public Timer timer
        {
            get { return _timer; }
        }

        public Signal<OrderConfig, OrderStateEnum> stateChanged
        {
            get { return _stateChanged; }
        }

        public Signal<OrderConfig, Timer> timerTicked
        {
            get { return _timerTicked; }
        }

        public Signal<OrderConfig, Timer> timerStopped
        {
            get { return _timerStopped; }
        }

        public Signal<OrderConfig, bool> showed
        {
            get { return _showed; }
        }

        public Signal<OrderConfig, bool> locked
        {
            get { return _locked; }
        }

        public bool isLocked
        {
            get { return _lockCount <= 0; }
        }

        public bool isShowed
        {
            get
            {
                return _isShowed;
            }

            set
            {
                // The order can become shown only in READY, though hiding is always allowed.
                // Setting the current value again raises no signal.
                if (value && state != OrderStateEnum.READY)
                    return;

                if (_isShowed == value)
                    return;

                _isShowed = value;
                _showed.Execute(config, value);
            }
        }

        public Order(OrderConfig config, float showThreshold)
        {
            this.config = config;
            this.showThreshold = showThreshold;

            // Layer 0 may already exist. If it does not, both timers stay null until
            // environmentAdded fires.
            if (EnvironmentManager.instance.GetEnvironment(0) != null)
                OnEnvironmentAdded(0);
            EnvironmentManager.instance.environmentAdded.Bind(OnEnvironmentAdded);
            EnvironmentManager.instance.environmentRemoved.Bind(OnEnvironmentRemoved);
        }

        private void OnEnvironmentAdded(int layer)
        {
            _timer = new Timer(int.MaxValue, TICK_RATE, false,
            EnvironmentManager.instance.GetEnvironment(layer));
            _timer.stopped.Bind(OnTimerStopped);
            _timer.ticked.Bind(OnTimerTicked);

            _showTimer = new Timer(int.MaxValue, TICK_RATE, false,
            EnvironmentManager.instance.GetEnvironment(layer));
            _showTimer.stopped.Bind(OnShowTimerStopped);
        }

        private void OnEnvironmentRemoved(int obj)
        {
            _timer.Dispose();
            _showTimer.Dispose();
        }

        public void StartTimer(float duration)
        {
            // A running timer is reset instead of started again; the new duration is applied in
            // either case.
            if (_timer.isRunning)
            {
                _timer.Reset();
            }
            else
            {
                _timer.Start();
            }

            _timer.SetTime(duration);
        }

        private void OnTimerStopped(Timer timer)
        {
            // Example: duration 5, cooldown 10. After 5 the order goes ACTIVE to COOLDOWN and
            // takes a lock; after 10 it goes COOLDOWN to READY and the lock is released. A stop in
            // any other state only raises timerStopped.
            if (_state == OrderStateEnum.ACTIVE)
                ChangeState(OrderStateEnum.COOLDOWN);
            else if (_state == OrderStateEnum.COOLDOWN)
                ChangeState(OrderStateEnum.READY);

            _timerStopped.Execute(config, timer);
        }

        private void OnTimerTicked(Timer timer)
        {
            this.timerTicked.Execute(config, timer);
        }

        public void ChangeState(OrderStateEnum state)
        {
            // Entering INIT hides a shown order first.
            if (state == OrderStateEnum.INIT && _isShowed)
                this.isShowed = false;

            if (state == OrderStateEnum.ACTIVE)
                this.StartTimer(this.config.duration);
            // The lock is taken before _state changes, so locked listeners still see the old
            // state. The lock also hides a shown order.
            if (state == OrderStateEnum.COOLDOWN)
            {
                this.Lock(true);
                this.StartTimer(this.config.cooldown);
            }

            _state = state;
            _stateChanged.Execute(config, state);

            // The lock is released after stateChanged fires, so stateChanged listeners still see
            // the cooldown lock held. Entering READY with no lock held changes nothing, because
            // Lock(false) at zero returns.
            if (state == OrderStateEnum.READY)
                this.Lock(false);
        }

        /// <summary>
        /// Applies only during cooldown, by adding cooldown × boost to the timer's total time. For
        /// example, cooldown 10 and boost 0.2 raise the total by 2.
        /// </summary>
        public void UpdateCooldownBoost(float cooldownBoost)
        {
            if (_state == OrderStateEnum.COOLDOWN)
                _timer.SetTotalTime(_timer.totalTime + this.config.cooldown * cooldownBoost);
        }

        /// <summary>
        /// The locked signal fires only on the 0↔1 transitions. From 0: Lock(true) gives 1 and
        /// signals true; Lock(true) gives 2 silently; Lock(false) gives 1 silently; Lock(false)
        /// gives 0 and signals false; a further Lock(false) is ignored.
        /// </summary>
        public void Lock(bool value)
        {
            if (_lockCount <= 0 && value == false)
                return;

            _lockCount += (value ? 1 : -1);

            // Any held lock forces the order out of the shown state.
            if (_lockCount > 0 && isShowed)
                isShowed = false;

            if ((_lockCount == 0 && value == false) || (_lockCount == 1 && value))
                _locked.Execute(config, value);
        }

        public void StartShowTimer()
        {
            // A running show timer is reset instead of started again, then set to showThreshold.
            if (_showTimer.isRunning)
            {
                _showTimer.Reset();
            }
            else
            {
                _showTimer.Start();
            }

            _showTimer.SetTime(showThreshold);
        }

        public void StopShow()
        {
            // Does nothing unless the show timer is running. Otherwise it stops the timer, rebinds
            // OnShowTimerStopped, and hides the order.
            if (!_showTimer.isRunning)
                return;

            _showTimer.Dispose();
            _showTimer.Stop();
            _showTimer.stopped.Bind(OnShowTimerStopped);
            isShowed = false;
        }

        private void OnShowTimerStopped(Timer obj)
        {
            // The order becomes shown only when no lock is held, and the isShowed setter also
            // requires READY.
            if (_lockCount <= 0)
                isShowed = true;
        }

        public void Clear()
        {
            // Disposes only the state and tick signals and the main timer. The null check covers
            // an order whose environment never arrived.
            _stateChanged.Dispose();
            _timerTicked.Dispose();
            _timer?.Dispose();
        }
    }
}
