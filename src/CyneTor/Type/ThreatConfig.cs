/*
 * Unity asset holding threat tuning values: a target-switch percentage, a debug flag, rolling
 * windows and three curves.
 */
using UnityEngine;

namespace CyneTor.Type
{
    public class ThreatConfig : ScriptableObject
    {
        public float percentRequiredToSwitchTarget;

        [Header("Debug Mode")]
        public bool rawValues;

        [Header("Main settings")]
        public float damageRollingDuration = 5;
        public float healRollingDuration = 5;

        [Header("Curves")]
        public AnimationCurve threatPerDistance = AnimationCurve.Linear(0, 0, 100, 1);
        public AnimationCurve threatPerDamagePercent = AnimationCurve.Linear(0, 0, 100, 1);
        public AnimationCurve threatPerHealPercent = AnimationCurve.Linear(0, 0, 100, 1);
    }
}
