/*
 * Plays a particle burst whose length sets the effect's lifetime, and lifts the effect one unit
 * above its reset position. Pause and Resume forward to the particle system only when it is in the
 * matching state.
 */
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public class DeathFxBehaviour : AbstractInGameFxBehaviour
    {
        [SerializeField] private ParticleSystem _particleSystem = null;

        public override void Initialize()
        {
            lifetime = _particleSystem.main.duration;
        }

        public override void Stop()
        {
            base.Stop();

            if (_particleSystem != null && _particleSystem.isPlaying)
            {
                _particleSystem.Stop();
            }
        }

        public override void Reset()
        {
            base.Reset();

            // After base.Reset, the local position is raised by one unit on the y axis.
            Vector3 position = transform.localPosition;
            position.y++;
            transform.localPosition = position;
        }

        public override void Pause()
        {
            if (_particleSystem.isPlaying)
            {
                _particleSystem.Pause();
            }
        }

        public override void Resume()
        {
            if (_particleSystem.isPaused)
            {
                // Play(false) resumes only this particle system, without its children.
                _particleSystem.Play(false);
            }
        }
    }
}
