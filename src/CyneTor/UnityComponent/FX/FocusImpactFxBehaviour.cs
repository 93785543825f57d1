/*
 * Particle effect that sits one unit above its target and is scaled up through its threshold
 * property. Reset returns the scale to one and the threshold to zero.
 */
using CyneTor.AiModule;
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public class FocusImpactFxBehaviour : ParticleSystemFxBehaviour
    {
        private int _focusThreshold = 0;

        public int focusThreshold
        {
            get => _focusThreshold;
            set
            {
                _focusThreshold = value;
                // Each assignment doubles the current scale, whatever the value is, so two
                // assignments after a Reset give a scale of 4.
                transform.localScale *= 2f;
            }
        }

        public override void Initialize()
        {
            _moving = new MovingFx(new Vector3(0, 1f, 0));
        }

        public override void Reset()
        {
            base.Reset();

            // Both are set after base.Reset, so any scaling from earlier threshold changes is
            // undone.
            _focusThreshold = 0;
            transform.localScale = Vector3.one;
        }
    }
}
