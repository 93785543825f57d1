/*
 * Plays a particle system that follows the targeted agent through a moving helper, and remembers a
 * pause request so that a Reset while paused starts frozen.
 */
namespace CyneTor.UnityComponent.FX
{
    using UnityEngine;

    public class ParticleSystemFxBehaviour : AbstractInGameFxBehaviour {

        [SerializeField]
        protected ParticleSystem    _particleSystem;

        /// <summary>
        /// Moving behaviour.
        /// </summary>
        protected IMovableFx        _moving;
        
        /// <summary>
        /// Is paused?
        /// </summary>
        private bool                _isPaused;

        public override void Initialize () {

            // Created in Initialize and then used by Attach in Reset and Detach in Stop.
            _moving = new MovingFx(new Vector3(0.0f, 0.1f, 0.0f));
        }

        public override void Reset() {
            
            base.Reset();
            _moving.Attach(gameObject, targetedAgent);

            gameObject.SetActive(true);
            _particleSystem.Play(true);

            // Play has just started the particles, so a pause requested earlier is applied again.
            if( _isPaused) {
                Pause();
            }
        }

        public override void Stop() {

            base.Stop();

            // Stopping clears any pause request, so the next Reset plays normally.
            _isPaused   = false;

            if( _moving != null && targetedAgent != null ) {
                _moving.Detach(targetedAgent);
            }

            if (_particleSystem != null && _particleSystem.isPlaying) {
                _particleSystem.Stop(true);
            }
        }

        public override void Pause() {
            if (_particleSystem.isPlaying) {
                _particleSystem.Pause(true);
            }
            // Set even when nothing is playing, so the next Reset pauses.
            _isPaused = true;
        }

        public override void Resume() {
            if (_particleSystem.isPaused) {
                _particleSystem.Play(true);
            }
            _isPaused = false;
        }
    }
}
