/*
 * Shows a particle effect at a weapon bullet anchor of the targeted agent and keeps it there.
 * Reset sets lifetime from the particle system, lets the base class place the object and start its
 * timer, then moves the object to the anchor and plays. Update follows the anchor each frame until
 * Pause, and Stop clears the pause flag.
 */
using CyneTor.AiModule;
using CyneTor.Enum;
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public class AbilityShotHudFxBehaviour : AbstractInGameFxBehaviour
    {
        [SerializeField] private ParticleSystem _particleSystem;
        [SerializeField] private WeaponSlotEnum _weaponSlotType = WeaponSlotEnum.ACTIVE;
        
        private GameObject _bulletAnchor;

        private bool _isPaused;

        public override void Initialize() { }

        public override void Reset()
        {
            // Delay plus duration, set before base.Reset so the base timer runs for this span; any
            // lifetime set beforehand is replaced.
            lifetime = _particleSystem.main.startDelay.constant + _particleSystem.main.duration;
            base.Reset();
            
            WeaponFxModule weaponFxModule = targetedAgent.GetModule<WeaponFxModule>();
            _bulletAnchor = weaponFxModule.GetWeaponBulletAnchor(_weaponSlotType);

            transform.localPosition = _bulletAnchor.transform.position;
            transform.localRotation = _bulletAnchor.transform.rotation;
            transform.localScale = Vector3.one;
            
            gameObject.SetActive(true);

            _particleSystem.Play(true);

            // A pause that came before this reset is applied again to the particles that were just
            // started.
            if (_isPaused)
            {
                Pause();
            }
        }

        public override void Stop()
        {
            base.Stop();

            _isPaused = false;
            if (_particleSystem != null && _particleSystem.isPlaying) _particleSystem.Stop(true);
        }

        private void Update()
        {
            if (_isPaused) return;
            
            transform.localPosition = _bulletAnchor.transform.position;
            transform.localRotation = _bulletAnchor.transform.rotation;
        }

        public override void Pause()
        {
            if(_particleSystem.isPlaying) _particleSystem.Pause(true);
            
            _isPaused = true;
        }

        public override void Resume()
        {
            if (_particleSystem.isPaused) _particleSystem.Play(true);
            
            _isPaused = false;
        }
    }
}
