/*
 * Particle effect that keeps playing while paused: Pause and Resume do nothing.
 */
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public class OrderActivationFxBehaviour : ParticleSystemFxBehaviour {

        public override void Pause() {}

        public override void Resume() {}
    }
}
