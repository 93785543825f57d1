/*
 * Fires a sentry's bullet stream from the source agent's active weapon anchor, sizing the particle
 * emitter's width and the particle lifetime so particles cover the requested length. Callers set
 * width and length before Reset, and a pause request carries over a Reset as in the other particle
 * effects.
 */
namespace CyneTor.UnityComponent.FX
{
    using UnityEngine;

    using AiModule = CyneTor.AiModule;
    using Enum = CyneTor.Enum;

    public sealed class SentryBulletFxBehaviour : AbstractInGameFxBehaviour {

        [SerializeField]
        private ParticleSystem  _particleSystem;

        private AiModule.WeaponFxModule _weaponFxModule;
        private bool                    _isPaused       = false;

        [HideInInspector]
        public float                    width           = 0.0f;

        [HideInInspector]
        public float                    length          = 0.0f;

        public override void Initialize () {}

        public override void Reset() {

            base.Reset();

            // Uses sourceAgent rather than targetedAgent.
            _weaponFxModule         = sourceAgent.GetModule<AiModule.WeaponFxModule>();

            var gameObject          = _weaponFxModule.GetWeaponBulletAnchor(Enum.WeaponSlotEnum.ACTIVE);
            transform.localPosition = gameObject.transform.position;

            // Module structs write through to the particle system, so changing the copy and
            // assigning it back updates the emitter.
            var shapeModule         = _particleSystem.shape;
            var scale               = shapeModule.scale;
            scale.x                 = width;
            shapeModule.scale       = scale;

            var speed               = _particleSystem.main.startSpeed.constant;
            // Travel distance is length minus 3 at the constant start speed: length 13 and speed 5
            // give 2 s, and a length of 3 or less gives 0.
            var baseLifeTime        = Mathf.Max(0, length - 3.0f) / speed;

            var mainModule          = _particleSystem.main;
            mainModule.startLifetime= new ParticleSystem.MinMaxCurve(baseLifeTime);

            base.gameObject.SetActive(true);
            _particleSystem.Play(true);

            // Reapplies a pause requested before this Reset.
            if( _isPaused) {
                Pause();
            }
        }

        public override void Stop() {

            base.Stop();

            _isPaused   = false;

            if (_particleSystem != null && _particleSystem.isPlaying) {
                _particleSystem.Stop(true);
            }
        }

        public override void Pause() {
            if (_particleSystem.isPlaying) {
                _particleSystem.Pause(true);
            }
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
