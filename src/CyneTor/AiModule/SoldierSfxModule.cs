/*
 * Drives a soldier's weapon and death sounds through the environment's MusicService, keeping the
 * weapon sound on or off with the _weaponPlay flag. Initialize subscribes to the owner's removal,
 * the health module's killed signal and weapon signals. For the three weaponFamilyId values
 * listed, it binds burst-style handlers that start the sound on the first shot and stop it on
 * deactivation, reload or failure. Every other weapon only starts the sound on each shot. Reset
 * unbinds whatever was bound and stops the sound.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.Service;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Type;
using CyneTor.UnityComponent.FX;
using System;
using UnityEngine;

namespace CyneTor.AiModule
{
    public class SoldierSfxModule : AbstractModule
    {
        #region Field cached
        private HealthModule _healthModule;
        private WeaponModule _weaponModule;
        #endregion

        #region Field Private
        /// <summary>
        /// True while the weapon sound for weaponFamilyId is considered playing.
        /// </summary>
        private bool _weaponPlay;
        private SoldierConfig _soldierConfig;
        private MusicService _musicService;
        #endregion

        #region Constructor
        public SoldierSfxModule(SoldierConfig soldierConfig)
        {
            _soldierConfig = soldierConfig;
        }

        #endregion
        #region Inheritance
        public override System.Type Type()
        {
            return typeof(SoldierSfxModule);
        }

        public override void Initialize(global::Fentanor.AI.Core.Msa.Environment environment)
        {
            _healthModule = owner.GetModule<HealthModule>();
            _weaponModule = owner.GetModule<WeaponModule>();
            owner.removed.Bind(AgentRemovedHandler);
            _healthModule.killed.Bind(SoldierKilledHandler);
            // These ids bind four handlers; every other id binds only WeaponSingleShotHandler,
            // which is why Reset checks each binding before unbinding.
            if (_soldierConfig.weaponFamilyId == 3218560014 || _soldierConfig.weaponFamilyId == 755285052 || _soldierConfig.weaponFamilyId == 3749973106)//Riffle
            {
                _weaponModule.weaponActivationChanged.Bind(WeaponActivationChanged);
                _weaponModule.startReload.Bind(WeaponReloadHandler);
                _weaponModule.shot.Bind(WeaponRiffleShotHandler);
                _weaponModule.shotFailed.Bind(WeaponShotFailed);
            }
            else//SingleShot SideArm
            {
                _weaponModule.shot.Bind(WeaponSingleShotHandler);
            }
            _musicService =EnvironmentExtension.GetService<MusicService>(base.owner.environment);
        }

        private void SetWeaponPlay(bool weaponPlay)
        {
            // A true request always replays the sound, so each single shot restarts it. A false
            // request only stops it when it was playing, so repeated stops reach the music service
            // once and do nothing when no sound has started.
            if (weaponPlay||weaponPlay!=_weaponPlay)
            {
                _weaponPlay = weaponPlay;
                if (_weaponPlay)
                {
                    _musicService.PlayQuickSound(_soldierConfig.weaponFamilyId);
                }
                else
                {
                    _musicService.StopSound(_soldierConfig.weaponFamilyId);
                }
            }
        }
        #endregion

        #region Weapon Handler
        private void WeaponShotFailed(WeaponModule weaponModule)
        {
            SetWeaponPlay(false);
        }

        private void AgentRemovedHandler(Agent agent)
        {
            SetWeaponPlay(false);
        }

        private void WeaponSingleShotHandler(WeaponModule weaponModule)
        {
            SetWeaponPlay(true);
        }

        private void WeaponRiffleShotHandler(WeaponModule weaponModule)
        {
            // Only the first shot of a burst starts the sound, which then runs until a stop event.
            if (weaponModule.shootCount == 1)
            {
            SetWeaponPlay(true);
            }
        }

        private void WeaponActivationChanged(WeaponModule weaponModule, bool isActive)
        {
            if (!isActive)
            {
                SetWeaponPlay(false);
            }
        }
        private void WeaponReloadHandler(WeaponModule weaponModule)
        {
            // The sound is cut only when the module reports that it is actually reloading.
            if (weaponModule.isReloading)
            {
                SetWeaponPlay(false);
            }
        }

        private void SoldierKilledHandler(HealthModule healthModule)
        {
            // FEM_STD morphology gets the female death clip; every other morphology gets the male
            // clip. The weapon sound is stopped afterwards.
            if (_soldierConfig.morphology == MorphologyHelper.FEM_STD)
            {
                _musicService.PlayQuickSound(3,AudioClipKeyEnum.FEM_DEATH);
            }
            else
            {
                _musicService.PlayQuickSound(3,AudioClipKeyEnum.MAN_DEATH);
            }
            SetWeaponPlay(false);
        }
        #endregion
        #region Inheritance
        public override void Pause()
        {
        }

        public override void Reset()
        {
         // Reset may run before Initialize, so each dependency is null-checked and each handler is
         // unbound only if it is bound.
         if(_weaponModule!=null)
         {
            if (_weaponModule.shot.HasCallback(WeaponRiffleShotHandler))
                _weaponModule.shot.Unbind(WeaponRiffleShotHandler);
            if (_weaponModule.weaponActivationChanged.HasCallback(WeaponActivationChanged))
                _weaponModule.weaponActivationChanged.Unbind(WeaponActivationChanged);
            if (_weaponModule.startReload.HasCallback(WeaponReloadHandler))
                _weaponModule.startReload.Unbind(WeaponReloadHandler);
            if (_weaponModule.shot.HasCallback(WeaponSingleShotHandler))
                _weaponModule.shot.Unbind(WeaponSingleShotHandler);
            if (_weaponModule.shotFailed.HasCallback(WeaponShotFailed))
                _weaponModule.shotFailed.Unbind(WeaponShotFailed);
         }
         if (_healthModule != null && _healthModule.killed.HasCallback(SoldierKilledHandler))
            _healthModule.killed.Unbind(SoldierKilledHandler);
         if (owner!=null && owner.removed.HasCallback(AgentRemovedHandler))
            owner.removed.Unbind(AgentRemovedHandler);

            // When no weapon sound is playing this does nothing, so it does not touch
            // _musicService, which is only set in Initialize.
            SetWeaponPlay(false);
        }

        public override void Resume()
        {
        }

        public override void Update(global::Fentanor.AI.Core.Msa.Environment environment)
        {
        }
        #endregion
        
    }
}
