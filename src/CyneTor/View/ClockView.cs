/*
 * Turns analog clock hands to the device's local time while the application is in the HUB state.
 * After initialization completes, the view listens for application state changes and applies the
 * current state at once. Entering HUB starts, or resets, a timer with a one-second period whose
 * looped signal redraws the hands. Leaving HUB stops and disposes the timer and sets it to null.
 */
using System;
using RenleTia;
using Valmetec.View;
using ValmetecHistory.Model;
using UnityEngine;
using Timer = Valmetec.Type.Timer;

namespace CyneTor.View
{
    public class ClockView : AbstractView
    {
        //----------------------------------------------------------------------
        // Inspector
        //----------------------------------------------------------------------
        [SerializeField]
        private GameObject _hours;
        //----------------------------------------------------------------------
        [SerializeField]
        private GameObject _minutes;

        //----------------------------------------------------------------------
        // Private Fields
        //----------------------------------------------------------------------
        private ApplicationStateHistoryModel _applicationStateHistoryModel;
        /// <summary>
        /// Exists only while the state is HUB; null otherwise.
        /// </summary>
        private Timer _timer;

        //----------------------------------------------------------------------
        // Public methods
        //----------------------------------------------------------------------
        public override void Initialize()
        {
            _applicationStateHistoryModel = GetModel<ApplicationStateHistoryModel>();
        }

        //----------------------------------------------------------------------
        public override void InitializationComplete()
        {
            _applicationStateHistoryModel.applicationStateChanged.Bind(ApplicationStateChangedHandler);
            // The change signal will not fire for the state already current, so it is applied by
            // hand.
            ApplicationStateChangedHandler(_applicationStateHistoryModel.currentStateId);
        }
        
        //----------------------------------------------------------------------
        private void ApplicationStateChangedHandler(int state)
        {
            if (state == (int)CyneTor.Type.Enum.ApplicationStateEnum.HUB)
            {
                if (_timer == null)
                {
                    _timer = new Timer(1f,true);
                    _timer.looped.Bind(OnTimerLooped);
                    _timer.Start();
                }
                else
                {
                    // Re-entering HUB with a live timer rebinds the handler, since leaving HUB
                    // does not always null the timer, and restarts its period.
                    _timer.looped.Bind(OnTimerLooped);
                    _timer.Reset();
                }
                // Draws the hands at once instead of waiting up to a second for the first tick.
                UpdateTime();
            }
            else if (_timer != null)
            {
                if (_timer.looped.HasCallback(OnTimerLooped))
                {
                    _timer.looped.Unbind(OnTimerLooped);
                }
                
                _timer.Stop();
                _timer.Dispose();
                _timer = null;
            }
        }

        //----------------------------------------------------------------------
        public void OnDestroy()
        {
            // Only the handler is unbound here; the timer itself is left as is.
            if (_timer != null)
            {
                if (_timer.looped.HasCallback(OnTimerLooped))
                {
                    _timer.looped.Unbind(OnTimerLooped);
                }                
            }
        }
        
        //----------------------------------------------------------------------
        private void OnTimerLooped(Timer timer)
        {
            UpdateTime();
        }
        
        //----------------------------------------------------------------------
        private void UpdateTime()
        {
            var now = DateTime.Now;
            // Hour hand: ((hour mod 12) + minute/60) / 12 × 360 degrees about Z, so 15:30 gives (3
            // + 0.5) / 12 × 360 = 105°. The minute hand uses minute/60 × 360, so :30 gives 180°.
            // Seconds are ignored, so the minute hand moves once per minute.
            _hours.transform.localRotation = Quaternion.Euler(0, 0, ((now.Hour%12) + now.Minute / 60f) / 12f * 360);
            _minutes.transform.localRotation = Quaternion.Euler(0, 0, (now.Minute/60f)*360);
        }
    }
}
