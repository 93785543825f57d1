/*
 * Wraps an agent for standalone use. PostInitialization records the agent, lists which of nine
 * required modules are still missing, and listens for module additions until that list is empty.
 * Once all nine are present, RequiredModulesReady caches them, binds the kill-tag and ability
 * signals, splits the soldier's ability configs into active and passive, starts cooldowns and
 * raises initialized. The active ability's cooldown is saved and replaced with LONG_TIME, and
 * StartActiveAbility or the loop coroutine then end it through EndCooldown. soldierConfig must be
 * set before the modules are ready, because RequiredModulesReady iterates its abilityConfigs.
 */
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
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyneTor.AI.PostInitController
{
    public class StandaloneSoldierAgentCreationController : PostAgentCreationController
    {
        /// <summary>
        /// Written into the active ability config as its cooldownDuration.
        /// </summary>
        public static readonly float LONG_TIME = float.MaxValue;

        private Signal<int> _onClick = new Signal<int>();
        public Signal<int> onClick { get { return _onClick; } }

        public string originalArchetypePath = string.Empty;

        public Collider soldierCollider;
        public GameObject selectedMarker;

        private Agent _agent;
        /// <summary>
        /// Stays -1 until PostInitialization copies the agent id; initialized and onClick both
        /// carry this value.
        /// </summary>
        private int _agentId = -1;

        public Agent agent
        {
            get
            {
                return _agent;
            }
        }

        public int agentId
        {
            get
            {
                return _agentId;
            }
        }

        private ArchetypeModule _archetypeModule;
        private BlackboardModule _blackboardModule;
        private HealthModule _healthModule;
        private StatModule _statModule;
        private TargetModule _targetModule;
        private AbilityModule _abilityModule;
        private LocomotionModule _locomotionModule;
        private BehaviourModule _behaviourModule;
        private WeaponModule _weaponModule;

        private SoldierConfig _soldierConfig;
        private bool _immortal = false;
        private bool _abilityStarted = false;

        /// <summary>
        /// The active ability's configured cooldown, captured before the config value is
        /// overwritten with LONG_TIME.
        /// </summary>
        private float _activeAbilityCooldown = 0;

        private int _passiveAbilityUsageCount = 0;

        private AbilityConfig _activeAbilityConfig;
        private AbilityConfig _passiveAbilityConfig;

        /// <summary>
        /// When true, each end of the active ability schedules another EndCooldown one second
        /// later, so the ability keeps repeating.
        /// </summary>
        private bool _activeAbilityLoop = false;
        private bool _activeAbilityRunning = false;

        /// <summary>
        /// Types of required modules not yet on the agent. OnModuleAdded shrinks it, and
        /// initialization proceeds once it reaches zero.
        /// </summary>
        private List<System.Type> _waitingModules = new List<System.Type>();

        public SoldierConfig soldierConfig
        {
            set
            {
                _soldierConfig = value;
            }
            get
            {
                return _soldierConfig;
            }
        }

        public bool immortal
        {
            set
            {
                _immortal = value;
            }
            get
            {
                return _immortal;
            }
        }

        public bool activeAbilityLoop
        {
            set
            {
                _activeAbilityLoop = value;
            }
            get
            {
                return _activeAbilityLoop;
            }
        }

        public bool abilityStarted
        {
            set
            {
                _abilityStarted = value;
            }
            get
            {
                return _abilityStarted;
            }
        }

        public ArchetypeModule archetypeModule
        {
            get
            {
                return _archetypeModule;
            }
        }

        public BlackboardModule blackboardModule
        {
            get
            {
                return _blackboardModule;
            }
        }

        public HealthModule healthModule
        {
            get
            {
                return _healthModule;
            }
        }

        public StatModule statModule
        {
            get
            {
                return _statModule;
            }
        }

        public TargetModule targetModule
        {
            get
            {
                return _targetModule;
            }
        }

        public AbilityModule abilityModule
        {
            get
            {
                return _abilityModule;
            }
        }

        public LocomotionModule locomotionModule
        {
            get
            {
                return _locomotionModule;
            }
        }

        public BehaviourModule behaviourModule
        {
            get
            {
                return _behaviourModule;
            }
        }

        public WeaponModule weaponModule
        {
            get
            {
                return _weaponModule;
            }
        }

        public bool activeAbilityRunning
        {
            get
            {
                return _activeAbilityRunning;
            }
        }

        private Signal<int, StandaloneSoldierAgentCreationController> _initialized = new Signal<int, StandaloneSoldierAgentCreationController>();
        public Signal<int, StandaloneSoldierAgentCreationController> initialized => _initialized;

        public void Awake()
        {
            destroyAfterInitialization = false;
        }

        // Call this method if you want to post init the agent after wen PostInitializtion is called (for example after some async operation)
        public override void PostInitialization(Agent agent)
        {
            _agent = agent;
            _agentId = (int)agent.id;

            // Bound before the checks so no module addition is missed; if nothing is missing,
            // CheckRequiredModules unbinds it again right away.
            _agent.moduleAdded.Bind(OnModuleAdded);

            WaitModule<ArchetypeModule>();
            WaitModule<BlackboardModule>();
            WaitModule<HealthModule>();
            WaitModule<StatModule>();
            WaitModule<TargetModule>();
            WaitModule<AbilityModule>();
            WaitModule<LocomotionModule>();
            WaitModule<BehaviourModule>();
            WaitModule<WeaponModule>();

            // If all nine modules already exist, RequiredModulesReady runs here synchronously;
            // otherwise it runs from OnModuleAdded when the last missing type arrives.
            CheckRequiredModules();
        }

        private void RequiredModulesReady()
        {
            _archetypeModule = _agent.GetModule<ArchetypeModule>();
            _blackboardModule = _agent.GetModule<BlackboardModule>();
            _healthModule = _agent.GetModule<HealthModule>();
            _statModule = _agent.GetModule<StatModule>();
            _targetModule = _agent.GetModule<TargetModule>();
            _abilityModule = _agent.GetModule<AbilityModule>();
            _locomotionModule = _agent.GetModule<LocomotionModule>();
            _behaviourModule = _agent.GetModule<BehaviourModule>();
            _weaponModule = _agent.GetModule<WeaponModule>();

            // Needed for immortal mode, which undoes the killed tag as soon as it is added.
            _archetypeModule.BindTagAdded(TagHelper.KILLED, OnKillTagAdded);

            _abilityModule.abilityStarted.Bind(OnAbilityStarted);
            _abilityModule.abilityEnded.Bind(OnAbilityStopped);

            // Define which Ability is the Active one and which is the passive one.
            for (int i = 0; i < _soldierConfig.abilityConfigs.Count; i++)
            {
                AbilityConfig abilityConfig = _soldierConfig.abilityConfigs[i];

                // Any mode other than ACTIVE is treated as passive, and with several configs of a
                // mode the last one wins. Example: [ACTIVE with cooldown 5, PASSIVE] gives
                // _activeAbilityCooldown 5 and leaves that config's cooldownDuration at
                // float.MaxValue.
                if (abilityConfig.mode == AbilityModeEnum.ACTIVE)
                {
                    _activeAbilityConfig = abilityConfig;

                    // Save cooldown and remove for future usage
                    _activeAbilityCooldown = abilityConfig.cooldownDuration;

                    // The AbilityConfig object is changed in place, so
                    // soldierConfig.abilityConfigs itself now carries LONG_TIME.
                    abilityConfig.cooldownDuration = LONG_TIME;

                }
                else
                {
                    _passiveAbilityConfig = abilityConfig;
                }
            }

            // Called after the loop, so the active config already holds LONG_TIME when cooldowns
            // start.
            _abilityModule.StartAbilitiesCooldowns();

            _initialized.Execute(_agentId, this);
        }

        public void OnAbilityStarted(AbilityModule module, AbilityConfig config)
        {
            // Passive ability events are ignored, so only the active ability sets or clears the
            // running flag.
            if (config.mode == AbilityModeEnum.PASSIVE) return;
            _activeAbilityRunning = true;
        }

        public void OnAbilityStopped(AbilityModule module, AbilityConfig config)
        {
            if (config.mode == AbilityModeEnum.PASSIVE) return;

            _activeAbilityRunning = false;

            // Looping restarts only from the end of a run, so it first needs one start from
            // StartActiveAbility or the normal cooldown.
            if (_activeAbilityLoop)
            {
                StartCoroutine(LoopActiveAbility());
            }
        }

        /// <summary>
        /// Needs RequiredModulesReady to have found an ACTIVE config; otherwise
        /// _activeAbilityConfig is null.
        /// </summary>
        public void StartActiveAbility()
        {
            _abilityModule.EndCooldown(_activeAbilityConfig.btName);
        }

        public IEnumerator LoopActiveAbility()
        {
            // Waits one second between the end of one active run and the next.
            yield return new WaitForSeconds(1);

            _abilityModule.EndCooldown(_activeAbilityConfig.btName);
        }

        private void OnKillTagAdded(ArchetypeModule archetypModule)
        {
            // Removes the killed tag and heals by maxHealth, crediting the agent itself and its
            // team as the source.
            if (_immortal)
            {
                _archetypeModule.RemoveTag(TagHelper.KILLED);
                _healthModule.DeltaHealth(_healthModule.maxHealth, _agent.id, _agent.team.name);
            }
        }

        /// <summary>
        /// Unity calls this when the mouse is released over the collider it was pressed on. Clicks
        /// before PostInitialization are ignored.
        /// </summary>
        private void OnMouseUpAsButton()
        {
            if (_agent != null)
            {
                _onClick.Execute(_agentId);
            }
        }

        public void Select()
        {
            selectedMarker.SetActive(true);
        }

        /// <summary>
        /// Unlike Select, this tolerates an unassigned marker.
        /// </summary>
        public void Deselect()
        {
            if (selectedMarker != null)
            {
                selectedMarker.SetActive(false);
            }
        }


        private void WaitModule<T>() where T : AbstractModule
        {
            // Only types that GetModule cannot find yet are queued.
            T module = _agent.GetModule<T>();
            if (module == null)
            {
                _waitingModules.Add(typeof(T));
            }
        }

        private void OnModuleAdded(Agent agent, AbstractModule module)
        {
            // Matching is by exact runtime type through GetType, and only the first matching entry
            // is removed.
            int index = _waitingModules.IndexOf(module.GetType());
            if (index >= 0)
            {
                _waitingModules.RemoveAt(index);
                CheckRequiredModules();
            }
        }

        private void CheckRequiredModules()
        {
            if (_waitingModules.Count == 0)
            {
                // Unbound first so that later module additions stop reaching OnModuleAdded once
                // initialization runs.
                _agent.moduleAdded.Unbind(OnModuleAdded);
                RequiredModulesReady();
            }
        }
    }
}
