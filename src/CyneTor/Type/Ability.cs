/*
 * Tracks the runtime state of one ability: a timer that runs either a channel or a cooldown, a
 * usage count, and a signal that fires with the current state when the timer stops. Initialize
 * must run before StartTimer, because it creates the timer; UpdatedCooldownTimer can be called
 * before that and only stores the reduction. A cooldown lasts cooldownDuration × (1 − reduction),
 * further scaled by the first-time modifier for an active ability not yet used.
 */
using Fentanor.AI.Core.Msa;
using Signal;
using CyneTor.Enum;
using UnityEngine;
using Environment = Fentanor.AI.Core.Msa.Environment;

namespace CyneTor.Type
{
    public class Ability
    {
        private AbilityConfig _config;
        private Timer _timer;
        private float _bsCooldown;
        private float _firstTimeModifier;
        private bool _isCooldown;
        private float _cooldownModifier = 1.0f;

        public CyneTor.Enum.AbilityStateEnum state;

        public Signal<Ability, CyneTor.Enum.AbilityStateEnum> timerElapsed = new Signal<Ability, CyneTor.Enum.AbilityStateEnum>();

        public int usageCount;

        public Ability(AbilityConfig abilityConfig, float firstTimeModifier)
        {
            _config = abilityConfig;
            _firstTimeModifier = firstTimeModifier;
        }

        public AbilityConfig config {
            get { return _config; }
        }

        public bool reachedUsageLimit {
            // A usageLimit of 0 means unlimited; because the test is equality, a count that has
            // gone past the limit reports false.
            get { return (config.usageLimit != 0 && usageCount == config.usageLimit); }
        }

        public float timerDuration {
            get { return _timer.time; }
        }

        public float timeLeft {
            // float.MinValue stands for a timer that is not running.
            get { return _timer.isRunning ? _timer.remainingTime : float.MinValue; }
        }

        public void Initialize(Environment environment)
        {
            // Created with float.MaxValue and not started; StartTimer sets the real duration.
            _timer = new Timer(float.MaxValue, false, environment);
            _timer.stopped.Bind(OnTimerStopped);
        }

        public void UpdatedCooldownTimer(float baseCooldown)
        {
            _bsCooldown = baseCooldown;

            // While no timer exists or a channel is running, the reduction is only stored for the
            // next StartTimer.
            if (_timer == null || !_isCooldown)
            {
                return;
            }
            float cooldown = _config.cooldownDuration * (1.0f - _bsCooldown) * _cooldownModifier;
            // totalTime is scaled by the same ratio as time, new cooldown divided by old time: old
            // time 10, totalTime 4 and a new cooldown of 8 give a totalTime of 3.2.
            _timer.SetTotalTime((cooldown * _timer.totalTime) / _timer.time);
            _timer.SetTime(cooldown);
        }

        public void StartTimer(bool isCooldown)
        {
            if (_timer.isRunning)
            {
                _timer.Reset(false);
            }
            else
            {
                _timer.Start();
            }
            _isCooldown = isCooldown;
            // Reset to 1 so that only the first-use case below carries a modifier into later
            // cooldown updates.
            _cooldownModifier = 1.0f;
            float timerDuration = isCooldown ? _config.cooldownDuration * (1.0f - _bsCooldown) : _config.channelDuration;
            // Example: cooldown 10, reduction 0.2, firstTimeModifier 0.5 and usageCount 0 give 10
            // × 0.8 × 0.5 = 4.
            if (isCooldown && _config.mode == AbilityModeEnum.ACTIVE && usageCount <= 0)
            {
                timerDuration = timerDuration * _firstTimeModifier;
                _cooldownModifier = _firstTimeModifier;
            }
            _timer.SetTime(timerDuration);
        }

        public void StopTimer()
        {
            if (_timer.isRunning)
            {
                _timer.Stop();
            }
        }

        private void OnTimerStopped(Timer timer)
        {
            // Passes on whatever state is current at the moment the timer stops.
            timerElapsed.Execute(this, state);
        }

        public void Dispose()
        {
            timerElapsed.Dispose();
            if (_timer != null)
            {
                _timer.Dispose();
                _timer.Stop();
            }
        }
    }
}
