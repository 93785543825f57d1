/*
 * Plays an explosion particle system once per Reset, with its duration as the lifetime, and keeps
 * a paused flag so that a reset during a pause starts out paused.
 */
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public class ExplosionFxBehaviour : AbstractExplosionFxBehaviour
    {
        [SerializeField] protected ParticleSystem _particleSystem = null;

        /// <summary>
        /// Stays set across Reset and is cleared only by Stop and Resume.
        /// </summary>
        private bool _isPaused = false;

        public override void Initialize()
        {
            lifetime = _particleSystem.main.duration;
        }

        public override void Reset()
        {
            base.Reset();

            gameObject.SetActive(true);
            _particleSystem.Play(true);

            // The system is played first and then paused at once if the effect was paused before
            // this Reset.
            if (_isPaused)
            {
                Pause();
            }
        }

        public override void Stop()
        {
            base.Stop();

            _isPaused = false;

            if (_particleSystem != null && _particleSystem.isPlaying)
            {
                _particleSystem.Stop(true);
            }
        }

        public override void Pause()
        {
            if (_particleSystem.isPlaying)
            {
                _particleSystem.Pause(true);
            }

            // The flag is set even if the system was not playing, so a later Reset still starts
            // paused.
            _isPaused = true;
        }

        public override void Resume()
        {
            if (_particleSystem.isPaused)
            {
                _particleSystem.Play(true);
            }

            _isPaused = false;
        }
    }
}
