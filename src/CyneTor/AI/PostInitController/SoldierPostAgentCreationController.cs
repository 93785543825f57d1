using System.Collections.Generic;
using Fentanor.AI.Controller;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.Parser;
using Fentanor.Type;
using Signal;
using CyneTor.AiModule;
using CyneTor.AiSmartObject;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Type;
using CyneTor.Type.FX;
using UnityEngine;

namespace CyneTor.AI.PostInitController
{
    /// <summary>
    /// Adds a soldier's modules once the agent exists. It raises initialized only after both the
    /// battle weapon and the animation overrider smart objects have been handled.
    /// </summary>
    public class SoldierPostAgentCreationController : PostAgentCreationController
    {
        public string archetypePath = string.Empty;
        private readonly Signal<Agent> _initialized = new Signal<Agent>();

        /// <summary>
        /// True once CheckInitialization has seen both the weapon and the overrider ready.
        /// </summary>
        public bool initialize => _initialize;
        public Signal<Agent> initialized => _initialized;

        // Private references
        private BlackboardModule _blackboardModule;
        private LocomotionModule _locomotionModule;
        private NavigationModule _navigationModule;
        private SmartObjectModule _smartObjectModule;
        private WeaponFxModule _weaponFxModule;
        private EnvironmentRoom _room;

        private bool _weaponInitialized;
        private bool _stuffInitialized;
        private bool _initialize;

        // Injected data
        public SoldierConfig soldierConfig;
        public SoldierProgression soldierProgression;
        public Stat soldierCalculatedStat;

        public Dictionary<uint, float> statIdToPercentage;

        public bool fxHaloEnable;

        public ThreatConfig threatConfig;
        public FxLibrary abilityFxLibrary;
        public List<Buff> preBattleBuffs;

        public WeaponConfig weapon;
        public WeaponFxConfig weaponFx;

        public bool activeAbilityEnabled = true;
        public bool passiveAbilityEnabled = true;

        public List<AnimationClip> deathAnimationClips = new List<AnimationClip>();
        public List<AnimationClip> deadAnimationClips = new List<AnimationClip>();

        // References to Unity editor SmartObjectControllers
        [Space(10)]
        public SmartObjectController weaponSmartObjectController;
        [Space(10)]
        public SmartObjectController animationOverrider;
        [Space(10)]
        public SmartObjectController activeAbilityWeapon;
        [Space(10)]
        public SmartObjectController passiveAbilityWeapon;
        [Space(10)]
        public SmartObjectController haloCollection;

        // Queue of Weapon Anchors needed to be added, waiting for WeaponFX initilization
        private List<Tuple<WeaponSlotEnum, SmartObject>> _weaponAnchorsToAdd;

        [Space(10)]
        public AnimationCurve debugCurve;

        // Call this method if you want to post init the agent after wen PostInitializtion is called (for example after some async operation)
        public override void PostInitialization(Agent agent)
        {
            // Retrieve modules
            _blackboardModule = agent.GetModule<BlackboardModule>();
            // These modules are read, not added, so they must already be on the agent when
            // PostInitialization runs.
            _locomotionModule = agent.GetModule<LocomotionModule>();
            _navigationModule = agent.GetModule<NavigationModule>();
            _smartObjectModule = agent.GetModule<SmartObjectModule>();

            // Load Services
            SF_FxService sfFxService = agent.environment.GetService<SF_FxService>();

            // Load Constants from Constant Model
            ConstantModel constantModel = agent.environment.GetModel<ConstantModel>();

            // Add Stat module
            agent.AddModule(new StatModule(soldierConfig, soldierProgression, soldierCalculatedStat, preBattleBuffs, statIdToPercentage));

            // Add Health Module
            agent.AddModule(new SoldierHealthModule(agent.GetModule<StatModule>().stat.bsHp, constantModel.idToHealthModuleConstants));

            // Add Shield Module
            agent.AddModule(new ShieldModule(constantModel.idToShieldModuleConstants));

            // Add Threat Module
            agent.AddModule(new ThreatModule(threatConfig));

            // Add ability module
            agent.AddModule(new AbilityModule(soldierConfig.abilityConfigs, constantModel.idToAbilityModuleConstants, activeAbilityEnabled, passiveAbilityEnabled));

            // Add Target Module
            agent.AddModule(new TargetModule());

            // Add Status Module
            agent.AddModule(new StatusModule());

            // Add FX Modules
            agent.AddModule(new AbilityFxModule(sfFxService));
            agent.AddModule(new OrderFxModule(sfFxService));
            agent.AddModule(new ImpactFxModule(sfFxService));

            // Add Strafing Module
            agent.AddModule(new StrafingModule(soldierConfig, deathAnimationClips, deadAnimationClips));

            // debugCurve is only written here, as a copy of the weapon's range curve.
            debugCurve = weapon.rangeCurve;

            // Store Soldier Config in Blackboard Component
            _blackboardModule.data.Set(BlackboardHelper.SOLDIER, soldierConfig);

            // Parse Archetype from XML
            Archetype archetype = ArchetypeParser.Parse(archetypePath);

            // Add archetype module
            agent.AddModule(new ArchetypeModule(archetype));

            // Add Room changed listener
            _locomotionModule.roomChanged.Bind(RoomChangedHandler);

            // Check if we already have a room
            if (agent.currentRoom != null)
            {
                // Handles an agent that is already in a room. Later moves go through
                // RoomChangedHandler.
                DefineNavigationSupport(agent.currentRoom);
            }

            // Add weaponSO creation listener
            if (weaponSmartObjectController != null && weaponSmartObjectController.smartObject == null)
            {
                // Each smart object controller is handled the same way: bind to its creation
                // signal if the object does not exist yet, otherwise call the handler now. Either
                // way the handler runs once the object exists.
                weaponSmartObjectController.smartObjectCreated.Bind(WeaponCreatedHandler);
            }
            else if (weaponSmartObjectController != null)
            {
                WeaponCreatedHandler(weaponSmartObjectController.smartObject);
            }

            // Add animation overrider controller creation listener
            if (animationOverrider != null && animationOverrider.smartObject == null)
            {
                animationOverrider.smartObjectCreated.Bind(AgentOverrideCreatedHandler);
            }
            else if (animationOverrider != null)
            {
                AgentOverrideCreatedHandler(animationOverrider.smartObject);
            }

            // Add halo collection controller creation listener
            if (haloCollection != null && haloCollection.smartObject == null)
            {
                haloCollection.smartObjectCreated.Bind(HaloCollectionSmartObjectCreatedHandler);
            }
            else if (haloCollection != null)
            {
                HaloCollectionSmartObjectCreatedHandler(haloCollection.smartObject);
            }

            // Add ability weapon creation listener
            if (activeAbilityWeapon != null)
            {
                if (activeAbilityWeapon.smartObject == null)
                {
                    activeAbilityWeapon.smartObjectCreated.Bind(ActiveAbilityWeaponCreatedHandler);
                }
                else
                {
                    ActiveAbilityWeaponCreatedHandler(activeAbilityWeapon.smartObject);
                }
            }

            // Same pattern for the passive ability weapon. It does not take part in
            // CheckInitialization.
            if (passiveAbilityWeapon != null)
            {
                if (passiveAbilityWeapon.smartObject == null)
                {
                    passiveAbilityWeapon.smartObjectCreated.Bind(PassiveAbilityWeaponCreatedHandler);
                }
                else
                {
                    PassiveAbilityWeaponCreatedHandler(passiveAbilityWeapon.smartObject);
                }
            }
        }

        /// <summary>
        /// Only the battle weapon and the animation overrider gate initialized. Ability weapons and
        /// the halo collection can arrive later.
        /// </summary>
        private void CheckInitialization()
        {
            if (_weaponInitialized && _stuffInitialized)
            {
                _initialize = true;
                _initialized.Execute(_agentController.agent);
            }
        }

        /// <summary>
        /// Ability weapons are stored on the blackboard and given a weapon component, then
        /// deactivated for this agent until an ability uses them.
        /// </summary>
        private void ActiveAbilityWeaponCreatedHandler(SmartObject activeAbilityWeaponSo)
        {
            // Add anchors
            AddWeaponAnchors(WeaponSlotEnum.ACTIVE, activeAbilityWeaponSo);

            // Keep a reference to the weapon on the blackboard
            _blackboardModule.data.Set(BlackboardHelper.ACTIVE_ABILITY_WEAPON, activeAbilityWeaponSo);

            // Configure Weapon Module
            activeAbilityWeaponSo.AddComponent(new WeaponSmartObjectComponent(activeAbilityWeaponSo.actor));

            // Deactivate weapon, so it is not visible for new
            activeAbilityWeaponSo.Deactivate(_agentController.agent);
        }

        private void PassiveAbilityWeaponCreatedHandler(SmartObject passiveAbilityWeaponSo)
        {
            // Add anchors
            AddWeaponAnchors(WeaponSlotEnum.PASSIVE, passiveAbilityWeaponSo);

            // Keep a reference to the weapon on the blackboard
            _blackboardModule.data.Set(BlackboardHelper.PASSIVE_ABILITY_WEAPON, passiveAbilityWeaponSo);

            // Configure Weapon Module
            passiveAbilityWeaponSo.AddComponent(new WeaponSmartObjectComponent(passiveAbilityWeaponSo.actor));

            // Deactivate weapon, so it is not visible for new
            passiveAbilityWeaponSo.Deactivate(_agentController.agent);
        }

        /// <summary>
        /// WeaponFxModule is created here. Until then AddWeaponAnchors queues anchors instead of
        /// applying them, so any ability weapon created earlier has its anchors queued.
        /// </summary>
        private void WeaponCreatedHandler(SmartObject weaponSo)
        {
            // Keep a reference to the weapon on the blackboard
            _blackboardModule.data.Set(BlackboardHelper.BATTLE_WEAPON, weaponSo);

            // Configure Weapon Module
            weaponSo.AddComponent(new WeaponSmartObjectComponent(weaponSo.actor));

            // Attach it to spine
            _smartObjectModule.Use(weaponSo, weaponSo.data.Get(BlackboardHelper.ANCHOR, (string)null));

            // Add weapon module
            _agentController.agent.AddModule(new WeaponModule(weapon));

            // Add SFX module
            _agentController.agent.AddModule(new SoldierSfxModule(soldierConfig));

            // Add Weapon Fx Module
            _weaponFxModule = new WeaponFxModule(weapon, weaponFx, true);
            _agentController.agent.AddModule(_weaponFxModule);

            // Add default anchors
            AddWeaponAnchors(WeaponSlotEnum.MAIN, weaponSo);

            // Add a bullet anchor to the active slot if this is the only anchor
            if (_weaponFxModule.GetWeaponBulletAnchor(WeaponSlotEnum.ACTIVE) == null)
            {
                // The battle weapon gives the active slot a bullet anchor when none is set. The
                // passive slot is tried only when the active one already has an anchor.
                AddWeaponAnchors(WeaponSlotEnum.ACTIVE, weaponSo);
            }
            // Otherwise, try to add one in the passive slot
            else if (_weaponFxModule.GetWeaponBulletAnchor(WeaponSlotEnum.PASSIVE) == null)
            {
                AddWeaponAnchors(WeaponSlotEnum.PASSIVE, weaponSo);
            }

            // Verifies if we are late in adding some anchors
            var anchorAddLength = _weaponAnchorsToAdd?.Count ?? 0;
            // Replays anchors queued before the FX module existed. For example, if both ability
            // weapons were created first, two entries are applied here. From now on
            // AddWeaponAnchors goes straight to the module.
            for (int i = 0; i < anchorAddLength; i++)
            {
                _weaponFxModule.AddWeaponAnchors(_weaponAnchorsToAdd[i].v0, _weaponAnchorsToAdd[i].v1.actor.transform);
            }
            // Must come after the FX module and anchors are in place, because initialized may fire
            // from CheckInitialization.
            _weaponInitialized = true;
            CheckInitialization();
        }

        private void AddWeaponAnchors(WeaponSlotEnum weaponSlotType, SmartObject weaponSo)
        {
            // If not created, put to the list
            if (_weaponFxModule == null)
            {
                // The queue is created lazily. Null means nothing was queued, hence the
                // null-coalesced count when it is flushed.
                if (_weaponAnchorsToAdd == null) _weaponAnchorsToAdd = new List<Tuple<WeaponSlotEnum, SmartObject>>();
                _weaponAnchorsToAdd.Add(new Tuple<WeaponSlotEnum, SmartObject>(weaponSlotType, weaponSo));
            }
            else
            {
                _weaponFxModule.AddWeaponAnchors(weaponSlotType, weaponSo.actor.transform);
            }
        }

        private void AgentOverrideCreatedHandler(SmartObject animationOverride)
        {
            // Using the overrider is the second of the two conditions for initialization.
            _smartObjectModule.Use(animationOverride);

            _stuffInitialized = true;
            CheckInitialization();
        }

        /// <summary>
        /// The halo smart object can exist before its component. In that case handling waits for
        /// componentAdded.
        /// </summary>
        private void HaloCollectionSmartObjectCreatedHandler(SmartObject haloCollectionSmartObject)
        {
            // See if component is not ready
            if (haloCollectionSmartObject.HasComponent<HaloCollectionSmartObjectComponent>() == false)
            {
                haloCollectionSmartObject.componentAdded.Bind(HaloCollectionSmartObjectComponentAddedHandler);
            }
            else
            {
                HaloCollectionSmartObjectComponentAddedHandler(haloCollectionSmartObject, haloCollectionSmartObject.GetComponent<HaloCollectionSmartObjectComponent>());
            }
        }

        private void HaloCollectionSmartObjectComponentAddedHandler(SmartObject smartObject,
            Fentanor.AI.Core.Msa.SmartObjectComponent.AbstractSmartObjectComponent component)
        {
            // Unbind
            if (smartObject.componentAdded.HasCallback(HaloCollectionSmartObjectComponentAddedHandler))
            {
                // Unbound on the first call so the handler does not run again for later component
                // additions.
                smartObject.componentAdded.Unbind(HaloCollectionSmartObjectComponentAddedHandler);
            }

            // With fxHaloEnable off, the halo is deactivated for the owner instead of being used.
            if (fxHaloEnable)
            {
                _smartObjectModule.Use(smartObject);
            }
            else
            {
                smartObject.Deactivate(_smartObjectModule.owner);
            }
        }

        private void RoomChangedHandler(LocomotionModule locomotionModule, EnvironmentRoom previousRoom, EnvironmentRoom currentRoom)
        {
            DefineNavigationSupport(currentRoom);
        }

        /// <summary>
        /// The navmesh is looked up by room name. A room with no entry leaves navigation support
        /// unchanged, but the speed is still reset.
        /// </summary>
        private void DefineNavigationSupport(EnvironmentRoom room)
        {
            _room = room;

            if (_room.navmeshManager.ContainsKey(_room.roomName))
            {
                _navigationModule.DefineNavigationSupport(_room.navmeshManager[_room.roomName]);
            }

            // Set speed, since it changes when pre-battle animations ends
            _locomotionModule.engine.targetSpeed = _locomotionModule.engine.maxSpeed;
        }
    }
}
