/*
 * Fires a beam toward a target point: Reset sets the lifetime from the main particle system, turns
 * the effect about the y axis to face targetPosition, stretches the beam and reflection renderers
 * by length and starts the particles. Stop, Pause and Resume act on the main particle system
 * together with its children.
 */
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public class DroneStrikeFxBehaviour : AbstractAbilityShotFxBehaviour
    {
        [Space]
        [SerializeField] private ParticleSystem _particleSystem = null;
        [SerializeField] private ParticleSystem _beamParticleSystem = null;
        [SerializeField] private ParticleSystem _reflectionParticleSystem = null;

        [HideInInspector]
        public float length = 0;

        [HideInInspector]
        public Vector3 targetPosition = Vector3.zero;

        public override void Initialize()
        {
        }

        public override void Reset()
        {
            // The lifetime is taken from the main system's duration before base.Reset runs.
            lifetime = ComputeLifetime();

            base.Reset();

            // Acos gives an unsigned angle from 0 to 180 degrees from forward; the sign of x turns
            // it into a signed yaw, so a target straight to the right gives 90 and one to the left
            // gives -90.
            Vector3 relativePosition = Vector3.Normalize(targetPosition - transform.localPosition);
            float dot = Vector3.Dot(Vector3.forward, relativePosition);
            float angle = Mathf.Acos(dot) * Mathf.Rad2Deg;

            if (relativePosition.x < 0)
            {
                angle *= -1;
            }

            transform.localRotation = Quaternion.Euler(0, angle, 0);
            transform.localScale = Vector3.one;

            var beamParticleSystemRenderer = _beamParticleSystem.GetComponent<ParticleSystemRenderer>();
            // The stretched renderers scale with length, which the caller sets before Reset.
            beamParticleSystemRenderer.lengthScale = length;

            var reflectionParticleSystemRenderer = _reflectionParticleSystem.GetComponent<ParticleSystemRenderer>();
            reflectionParticleSystemRenderer.lengthScale = length;

            // The reflection's local y is set to the negative of this object's local height, which
            // with unit scale and yaw-only rotation puts it level with the parent's origin.
            var position = _reflectionParticleSystem.transform.localPosition;
            position.y = -transform.localPosition.y;
            _reflectionParticleSystem.transform.localPosition = position;

            _particleSystem.Play(true);
        }

        protected override float ComputeLifetime()
        {
            return _particleSystem.main.duration;
        }

        public override void Stop()
        {
            base.Stop();

            if (_particleSystem != null)
            {
                _particleSystem.Stop();
            }
        }

        public override void Pause()
        {
            if (_particleSystem.isPlaying)
            {
                _particleSystem.Pause(true);
            }
        }

        public override void Resume()
        {
            if (_particleSystem.isPaused)
            {
                _particleSystem.Play(true);
            }
        }
    }
}
