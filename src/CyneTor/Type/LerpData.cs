/*
 * Interpolates a float from its last reached value toward a target over lerpDuration, restarting
 * only when the target changes.
 */
using UnityEngine;

namespace CyneTor.Type {
    public class LerpData
    {
        public float source         = 0f;
        public float target         = 0f;
        public float current        = 0f;
        public float startTime      = 0f;
        public float lerpDuration   = 0f;

        public LerpData () {}

        public void Set (float newTarget, float time) {
            if (Mathf.Approximately(newTarget, target) == false)
            {
                source    = current;
                target    = newTarget;
                // Source is taken from current, so a retarget mid-way starts where it was;
                // backdating by one fixed step makes the first Get already advanced.
                startTime = time - Time.fixedDeltaTime;
            }
        }

        public float Get (float time) {
            // Mathf.Lerp clamps the ratio to [0, 1], so after lerpDuration the result stays at
            // target.
            float   lerp = (time - startTime) / lerpDuration;
            current      = Mathf.Lerp(source, target, lerp);
            return current;
        }
    }
}
