/*
 * Tracks one weapon's magazine, reload state and a block of critical bullets, and announces
 * changes through signals that other modules bind. Reload runs a Timer, shortened by an optional
 * StatModule; when the timer stops, or when ForceReload is called, the magazine is refilled and a
 * critical window may be armed. The window is a countdown held in _firstCriticalBulletIndex that
 * the currentMagazineSize setter lowers as rounds are spent, and a shot is critical once that
 * countdown reaches zero while critical bullets remain. A StatModule added after Initialize is
 * picked up through the owner's moduleAdded signal.
 */
using Fentanor.AI.Core.Msa;
using CyneTor.Type;
using Signal;

namespace CyneTor.AiModule
{
	public class WeaponModule : Fentanor.AI.Core.Msa.Module.AbstractModule
    {
        private WeaponConfig _weapon;

        private Timer _reloadTimer;
        private bool _isReloading;
        private bool _weaponActivated;
        private StatModule _statModule;

        private Signal<WeaponModule, bool> _weaponActivationChanged = new Signal<WeaponModule, bool>();
        private Signal<WeaponModule> _magazineEmpty = new Signal<WeaponModule>();

        private Signal<WeaponModule> _startReload = new Signal<WeaponModule>();
        private Signal<WeaponModule> _reloaded = new Signal<WeaponModule>();

        private Signal<WeaponModule> _shot = new Signal<WeaponModule>();
        private Signal<WeaponModule> _shotFailed = new Signal<WeaponModule>();

        private int _currentMagazineSize;
        private int _criticalBulletLeft;
        private int _firstCriticalBulletIndex;
        private int _criticalCooldownLeft;

        public Signal<WeaponModule, bool> weaponActivationChanged
        {
            get
            {
                return _weaponActivationChanged;
            }
        }

        public Signal<WeaponModule> magazineEmpty
        {
            get
            {
                return _magazineEmpty;
            }
        }

        public Signal<WeaponModule> startReload
        {
            get
            {
                return _startReload;
            }
        }

        public Signal<WeaponModule> reloaded
        {
            get
            {
                return _reloaded;
            }
        }

        public Signal<WeaponModule> shot
        {
            get
            {
                return _shot;
            }
        }

        public Signal<WeaponModule> shotFailed
        {
            get
            {
                return _shotFailed;
            }
        }

        public WeaponConfig weapon
        {
            get
            {
                return _weapon;
            }
        }

        public Timer reloadTimer
        {
            get
            {
                return _reloadTimer;
            }
        }

        public bool isReloading
        {
            get
            {
                return _isReloading;
            }
        }

        public int currentMagazineSize
        {
            get
            {
                return _currentMagazineSize;
            }
            set
            {
                // Only decreases move the critical countdown. With a magazine of 30 and 6 critical
                // bullets, the countdown starts at 12 and each spent round lowers it. When a
                // decrease takes it to -1, critical bullets drop from 6 to 5 and the countdown
                // resets to 0. When none are left, the countdown becomes int.MaxValue so no later
                // shot is critical until the next armed reload.
                int diffMagSize = value - _currentMagazineSize;
                _currentMagazineSize = value;

                if (diffMagSize >= 0)
                {
                    return;
                }

                _firstCriticalBulletIndex += diffMagSize;
                if (_firstCriticalBulletIndex > 0)
                {
                    return;
                }

                _criticalBulletLeft += _firstCriticalBulletIndex;
                _firstCriticalBulletIndex = 0;
                if (_criticalBulletLeft <= 0)
                {
                    _firstCriticalBulletIndex = int.MaxValue;
                }
            }
        }

        public bool weaponActivated
        {
            get
            {
                return _weaponActivated;
            }
        }

        public bool isCurrentShotCritical
        {
            get
            {
                // True only while the countdown has reached zero and critical bullets remain.
                return _firstCriticalBulletIndex <= 0 && _criticalBulletLeft > 0;
            }
        }

        public int firstCriticalbulletIndex
        {
            get
            {
                return _firstCriticalBulletIndex;
            }
        }

        public int criticalBulletsCount
        {
            get
            {
                return _criticalBulletLeft;
            }
        }

        public int criticalCooldownLeft
        {
            get
            {
                return _criticalCooldownLeft;
            }
        }

        /// <summary>
        /// Not read or written by the shown methods other than resetting shootCount on activation
        /// changes.
        /// </summary>
        public float shootTime;
        public int shootCount = 0;

        public bool isNextMagazineCritical = false;

        public WeaponModule(WeaponConfig weapon)
        {
            _weapon = weapon;
            _currentMagazineSize = _weapon.magazineSize;
        }

        public void DeactivateWeapon()
        {
            if (_weaponActivated)
            {
                _weaponActivated = false;
                shootCount = 0;
                if (_isReloading)
                {
                    // A deactivated weapon cannot finish reloading; the interrupted reload does
                    // not refill the magazine.
                    InteruptReload();
                }
                // The signal fires only on a real change, so repeated calls are silent.
                _weaponActivationChanged.Execute(this, _weaponActivated);
            }    
        }

        public void ReactivateWeapon()
        {
            if (!_weaponActivated)
            {
                _weaponActivated = true;
                shootCount = 0;
                _weaponActivationChanged.Execute(this, _weaponActivated);
            }
        }

        public float Reload()
        {
            // A reload already running is not restarted; the caller gets the time still remaining.
            if (_isReloading)
            {
                return _reloadTimer.time - _reloadTimer.currentTime;
            }

            // The stat is a fraction taken off the base time: reloadTime 2 with weaponReloadTime
            // 0.25 gives 1.5, and a fraction of 1 or more clamps to 0.
            float reloadTime = UnityEngine.Mathf.Max(
                (_statModule != null) ? _weapon.reloadTime - (_weapon.reloadTime * _statModule.stat.weaponReloadTime) : _weapon.reloadTime,
                0f);

            _reloadTimer = new Timer(reloadTime, false, _owner.environment);
            _reloadTimer.stopped.Bind(ReloadTimerStoppedHandler);

            _reloadTimer.Start();
            // isReloading is set before startReload fires so listeners see the reload as running.
            _isReloading = true;

            _startReload.Execute(this);

            return reloadTime;
        }

        private void ReloadTimerStoppedHandler(Timer timer)
        {
            // Completes a reload: refills the magazine, arms critical bullets if requested, counts
            // down the critical cooldown, then raises reloaded.
            _reloadTimer.Dispose();
            _reloadTimer = null;
            _isReloading = false;
            _currentMagazineSize = _weapon.magazineSize;
            AddCriticalBullets();
            if (_criticalCooldownLeft > 0)
            {
                _criticalCooldownLeft--;
            }

            _reloaded.Execute(this);
        }

        /// <summary>
        /// Gives the same end state as a finished reload at once, dropping any running timer first.
        /// </summary>
        public void ForceReload()
        {
            if (_reloadTimer != null)
            {
                _reloadTimer.Dispose();
                _reloadTimer = null;
            }

            _isReloading = false;
            _currentMagazineSize = _weapon.magazineSize;
            AddCriticalBullets();
            // This runs right after AddCriticalBullets, so a newly armed cooldown of 3 already
            // reads 2 when reloaded fires.
            if (_criticalCooldownLeft > 0)
            {
                _criticalCooldownLeft--;
            }

            _reloaded.Execute(this);
        }

        private void AddCriticalBullets()
        {
            if (!isNextMagazineCritical)
            {
                return;
            }

            // Centres the critical block in the magazine: 30 rounds with 6 critical leave (30 - 6)
            // / 2 = 12 normal shots first. A block larger than the magazine starts at once.
            // isNextMagazineCritical is not cleared here.
            _firstCriticalBulletIndex = (_weapon.magazineSize - _weapon.criticalBulletsCount) / 2;
            if (_firstCriticalBulletIndex < 0)
            {
                _firstCriticalBulletIndex = 0;
            }
            _criticalBulletLeft = _weapon.criticalBulletsCount;
            _criticalCooldownLeft = _weapon.criticalCooldown;
        }

        /// <summary>
        /// Cancels the reload without refilling the magazine or raising reloaded.
        /// </summary>
        public void InteruptReload()
        {
            if (_reloadTimer != null)
            {
                _reloadTimer.Dispose();
                _reloadTimer.Stop();
                _reloadTimer = null;
                _isReloading = false;
            }
        }

        public override void Initialize(Environment environment)
        {
            _statModule = _owner.GetModule<StatModule>();
            // If the StatModule is not there yet, the handler waits for it and unbinds itself once
            // it arrives.
            if (_statModule == null)
            {
                _owner.moduleAdded.Bind(ModuleAddedHandler);
            }
        }

        private void ModuleAddedHandler(Agent agent, Fentanor.AI.Core.Msa.Module.AbstractModule module)
        {
            if (module is StatModule)
            {
                _statModule = module as StatModule;
                _owner.moduleAdded.Unbind(ModuleAddedHandler);
            }
        }

        public bool ExecuteMagazineEmpty()
        {
            // Signals only when the magazine is exactly empty and tells the caller whether it did.
            if (_currentMagazineSize == 0)
            {
                _magazineEmpty.Execute(this);
                return true;
            }
            return false;
        }

        public override void Update(Environment environment)
        {
        }

        public override void Pause()
        {
        }

        public override void Resume()
        {
        }

        /// <summary>
        /// Stops any running reload without refilling and releases the bound signals.
        /// </summary>
        public override void Reset()
        {
            if (_owner.moduleAdded.HasCallback(ModuleAddedHandler))
            {
                _owner.moduleAdded.Unbind(ModuleAddedHandler);
            }

            _reloaded.Dispose();
            _weaponActivationChanged.Dispose();
            _magazineEmpty.Dispose();
            _startReload.Dispose();
            if (_reloadTimer != null)
            {
                _reloadTimer.Dispose();
                _reloadTimer.Stop();
                _reloadTimer = null;
            }
            _isReloading = false;
        }

        public override System.Type Type()
        {
            return typeof(WeaponModule);
        }
    }
}
