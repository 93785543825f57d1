/*
 * Keeps a particle effect attached to the targeted agent's active weapon bullet anchor. Reset
 * looks up the anchor and starts the particles, Update copies the anchor's position and rotation
 * every frame unless paused, and a paused flag makes a reset during a pause start out paused.
 */
using CyneTor.AiModule;
using CyneTor.Enum;
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public sealed class GoodFriendsBulletFxBehaviour : AbstractInGameFxBehaviour
    {
        [SerializeField] private ParticleSystem _particleSystem = null;

        private GameObject _bulletAnchor = null;
        /// <summary>
        /// Stays set across Reset and is cleared only by Stop and Resume, so it also stops Update
        /// from moving the effect.
        /// </summary>
        private bool _isPaused = false;

        public override void Initialize()
        {
        }

        public override void Reset()
        {
            base.Reset();

            // The anchor is looked up again on every Reset, so a change of the active weapon is
            // picked up the next time the effect is reused.
            _bulletAnchor = targetedAgent.GetModule<WeaponFxModule>().GetWeaponBulletAnchor(WeaponSlotEnum.ACTIVE);

            // The anchor's world position is written into this object's local position, both here
            // and in Update.
            transform.localPosition = _bulletAnchor.transform.position;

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

        private void Update()
        {
            // While paused the effect stays where it was and stops following the anchor.
            if (_isPaused)
            {
                return;
            }

            transform.localPosition = _bulletAnchor.transform.position;
            transform.localRotation = _bulletAnchor.transform.rotation;
        }

        public override void Pause()
        {
            if (_particleSystem.isPlaying)
            {
                _particleSystem.Pause(true);
            }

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
