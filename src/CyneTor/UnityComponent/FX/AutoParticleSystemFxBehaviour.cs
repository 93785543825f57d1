/*
 * Particle effect whose lifetime comes from its particle system's main duration.
 */
namespace CyneTor.UnityComponent.FX
{
    public class AutoParticleSystemFxBehaviour : ParticleSystemFxBehaviour
    {
        public override void Initialize()
        {
            base.Initialize();
            lifetime = _particleSystem.main.duration;
        }
    }
}
