/*
 * Plays the particle burst for putting up a hold-cover effect, and uses the particle system's
 * duration as the effect's lifetime.
 */
namespace CyneTor.UnityComponent.FX
{
    public sealed class HoldCoverActivationFxBehaviour : AbstractHoldFxBehaviour
    {
        public override void Initialize()
        {
            lifetime = _particleSystem.main.duration;
        }

        public override void Reset()
        {
            base.Reset();

            gameObject.SetActive(true);
            // Play(true) also starts particle systems on child objects.
            _particleSystem.Play(true);
        }

        public override void Pause()
        {
        }

        public override void Resume()
        {
        }
    }
}
