/*
 * Tracks how threatening one agent is as the sum of four parts: a base value, a distance term, and
 * rolling damage and heal totals. Damage and heal amounts are recorded per timestamp.
 * ComputeDamageThreat or ComputeHealThreat then sums the entries inside the rolling window and
 * drops older ones. Each setter and recompute ends in ComputeThreat. The threat property raises
 * threatChanged only when the sum actually changes, while Ignore and Force raise it on every call.
 */
using Fentanor.AI.Core.Msa;
using System.Collections.Generic;

namespace CyneTor.Type
{
    public class Threat
    {
        private Agent _agent;

        private float _threat;
        private float _distanceThreat;

        private float _damageThreat;
        private float _healThreat;

        // For debug
        private float _baseThreat;

        private bool _ignored;
        private bool _forced;

        /// <summary>
        /// Keyed by timestamp, and amounts at an equal time are added together. Hits of 10 and 5 at
        /// time 3.0 are stored as 3.0 → 15.
        /// </summary>
        private Dictionary<float, float> _timeToDamageThreats = new Dictionary<float, float>();
        private Dictionary<float, float> _timeToHealThreats = new Dictionary<float, float>();

        private Signal.Signal<Threat> _threatChanged = new Signal.Signal<Threat>();

        public Signal.Signal<Threat> threatChanged { get { return _threatChanged; } }

        public Agent agent { get { return _agent; } }

        public float baseThreat { get { return _baseThreat; } }

        public bool ignored { get { return _ignored; } }
        public bool forced { get { return _forced; } }

        public Threat(Agent agent)
        {
            _agent = agent;
        }

        public void SetDistanceThreat(float threat)
        {
            _distanceThreat = threat;

            ComputeThreat();
        }

        public void SetBaseThreat(float baseThreat)
        {
            _baseThreat = baseThreat;

            ComputeThreat();
        }

        public void Ignore(bool ignored)
        {
            _ignored = ignored;
            threatChanged.Execute(this);
        }

        public void Force(bool forced)
        {
            _forced = forced;
            threatChanged.Execute(this);
        }

        /// <summary>
        /// Only records the amount; the damage part of the total stays stale until
        /// ComputeDamageThreat runs.
        /// </summary>
        public void AddDamageValue(float time, float threat)
        {
            if (!_timeToDamageThreats.ContainsKey(time))
                _timeToDamageThreats.Add(time, threat);
            else
                _timeToDamageThreats[time] += threat;
        }

        public void AddHealValue(float time, float threat)
        {
            if (!_timeToHealThreats.ContainsKey(time))
                _timeToHealThreats.Add(time, threat);
            else
                _timeToHealThreats[time] += threat;
        }


        public void ComputeDamageThreat(float time, float rollingDuration)
        {
            _damageThreat = ComputeRollingThreat(time, rollingDuration, _timeToDamageThreats);

            ComputeThreat();
        }

        public void ComputeHealThreat(float time, float rollingDuration)
        {
            _healThreat = ComputeRollingThreat(time, rollingDuration, _timeToHealThreats);

            ComputeThreat();
        }

        /// <summary>
        /// The window is inclusive. With time 10 and rollingDuration 5, keys of 5 and above are
        /// summed, and a key of 4.9 is removed from the passed dictionary for good. A later call
        /// with a longer window cannot bring it back.
        /// </summary>
        public float ComputeRollingThreat(float time, float rollingDuration, Dictionary<float, float> timeToThreats)
        {
            float result = 0f;

            // The sum will modify the collection so a copy is required
            var copy = new Dictionary<float, float>(timeToThreats);

            foreach (var item in copy)
            {
                if (item.Key >= time - rollingDuration)
                    result += item.Value;
                else
                    timeToThreats.Remove(item.Key);
            }

            return result;
        }

        public void ComputeThreat()
        {
            threat = _baseThreat + _damageThreat + _healThreat + _distanceThreat;
        }

        #region Helper methods
        public float threat
        {
            get { return _threat; }
            set
            {
                float delta = value - _threat;

                // Exact float comparison: any nonzero change fires threatChanged, and assigning
                // the current value again fires nothing.
                if (delta != 0)
                {
                    _threat = value;
                    _threatChanged.Execute(this);
                }
            }
        }
        #endregion
    }
}
