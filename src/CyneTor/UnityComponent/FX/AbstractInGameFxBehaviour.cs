/*
 * Adds agent references and a lifetime timer to effects. Reset puts the object at the targeted
 * agent's position and orientation. When lifetime is above 0, it creates or rearms a Timer on that
 * agent's environment. When the timer stops, OnTimerStopped calls Stop, which raises stopped and
 * stops any running timer.
 */
using Fentanor.AI.Core.Msa;
using Signal;
using CyneTor.Enum;
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public abstract class AbstractInGameFxBehaviour : AbstractFxBehaviour
    {
        // INTERRUPTIONS
        [HideInInspector] public Agent sourceAgent;

        [HideInInspector] public Agent targetedAgent;

        private Timer _timer;

        // END
        protected Signal<FxEnum> _ended = new Signal<FxEnum>();
        public Signal<FxEnum> ended
        {
            get { return _ended; }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (_timer != null && _timer.isRunning) StopTimer();
            _ended.Dispose();
        }

        public override void Reset()
        {
            transform.localPosition = targetedAgent.actor.position;
            transform.localRotation = targetedAgent.actor.orientation;

            if (lifetime > 0)
            {
                if (_timer == null)
                {
                    // Created on the first timed Reset and reused after that with a new time.
                    _timer = new Timer(lifetime, false, targetedAgent.environment);
                }
                else
                {
                    _timer.SetTime(lifetime);
                }
                
                StartTimer();
            }
        }

        public override void Stop()
        {
            base.Stop();
            
            if (_timer != null && _timer.isRunning) StopTimer();
        }

        private void StartTimer()
        {
            // Bound on every start and unbound on every stop path, so a reused effect holds only
            // one binding.
            _timer.stopped.Bind(OnTimerStopped);
            _timer.Start();
        }

        private void StopTimer()
        {
            if (_timer.stopped.HasCallback(OnTimerStopped))
            {
                _timer.stopped.Unbind(OnTimerStopped);
            }

            _timer.Dispose();
            _timer.Stop();
        }

        private void OnTimerStopped(Timer _)
        {
            _timer.stopped.Unbind(OnTimerStopped);
            Stop();
        }
        
        
    }
}
