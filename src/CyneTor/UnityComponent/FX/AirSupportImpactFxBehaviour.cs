/*
 * Moves an impact particle effect along dir at a speed that covers length within the configured
 * lifetime, then lets the crater system finish. Reset stretches the effect's lifetime by the
 * crater system's duration. Update stops only the main system, not its children, once the distance
 * has been travelled.
 */
using CyneTor.AiModule;
using UnityEngine;
namespace CyneTor.UnityComponent.FX
{
    public class AirSupportImpactFxBehaviour : AbstractAirSupportFxBehaviour
    {
        [SerializeField]
        private ParticleSystem _particleSystem;

        [SerializeField]
        private ParticleSystem _craterParticleSystem;

        private float _defaultLifetime;
        private float _resetLifetime = float.NaN;

        public override void Initialize()
        {

        }

        public override void Reset()
        {
            // _resetLifetime starts as NaN, which equals nothing, so the first Reset records
            // lifetime as the default. Later Resets keep that default unless lifetime was changed
            // from the value set here. Example: lifetime 2 and crater duration 1.5 give 3.5, and
            // the next Reset still starts from 2.
            if (lifetime != _resetLifetime)
            {
                _defaultLifetime = lifetime;
            }
            float defaultParticleLifetime = _defaultLifetime;
            lifetime = defaultParticleLifetime + _craterParticleSystem.main.duration;
            _resetLifetime = lifetime;
            base.Reset();
            _speed = length / defaultParticleLifetime;
            gameObject.SetActive(true);
            _particleSystem.Play(true);
        }

        public override void Stop()
        {
            base.Stop();
            if (_particleSystem != null && _particleSystem.isPlaying)
            {
                _particleSystem.Stop(true);
            }
        }

        public void Update()
        {
            if (_isPlaying)
            {
                Vector3 pos = transform.position;
                pos += dir * _speed * Time.deltaTime;
                transform.position = pos;
                if (Vector3.SqrMagnitude(pos - _startingPos) >= length * length)
                {
                    _particleSystem.Stop(false);
                }
            }
        }

        override public void Pause()
        {
            base.Pause();
            if (_particleSystem.isPlaying)
            {
                _particleSystem.Pause(true);
            }
        }

        override public void Resume()
        {
            base.Resume();
            if (_particleSystem.isPaused)
            {
                _particleSystem.Play(true);
            }
        }
    }
}
