/*
 * Asset holding tuning values for the burst and hold inputs: durations, cooldowns, a speed, a
 * final modifier and a cover resistance, each defaulting to 1.
 */
using UnityEngine;

namespace CyneTor.Type
{
    public class InputConfig : ScriptableObject
    {
        [Header("Burst Conf")]
        public float                burstDuration = 1f;
        public float                burstCooldown = 1f;
        public float                burstSpeed = 1f;
        public float                burstFinalModifier = 1f;

        [Header("Hold Conf")]
        public float                holdDuration = 1f;
        public float                holdCooldown = 1f;
        public float                holdCoverResistance = 1f;
    }
}
