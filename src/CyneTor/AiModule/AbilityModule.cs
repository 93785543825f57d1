/*
 * Runs a per-agent state machine over a set of abilities, each found by its btName, and announces
 * every transition through its own signal. An active ability typically goes StartCooldown,
 * COOLINGDOWN, timer elapses, EndCooldown, WAITING_FOR_QUEUE, WaitForChannel, Channel, CHANNELING,
 * WaitForStart, Start, RUNNING; Cancel or RestartCooldown then force a stop and begin the next
 * cooldown. Passive abilities go from the end of the cooldown straight to WAITING_FOR_START.
 * Timers live in each Ability and call back through OnTimerElapsed. The ArchetypeModule rule
 * priority decides whether active abilities are interrupted or queued, and StatModule cooldown
 * buffs are pushed to every ability.
 */
using System.Collections.Generic;
using Fentanor;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using Signal;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Type;
using CyneTor.UnityComponent.FX;
using UnityEngine;

namespace CyneTor.AiModule
{
	/// <summary>
	/// Contains the ability configs (parameters)
	/// </summary>
	public class AbilityModule : AbstractModule
	{
		
		/// <summary>
		/// Read in the constructor for the channel value and the start charge percent. Both ids
		/// must be present whenever at least one config is kept, or the lookup throws.
		/// </summary>
		public Dictionary<uint, float> constants;
		
		private List<Ability> _abilities = new List<Ability>();

		/// <summary>
		/// Keyed by config btName. A repeated btName overwrites the earlier entry, while both
		/// abilities stay in _abilities.
		/// </summary>
		private Dictionary<string, Ability> _btNameToAbility = new Dictionary<string, Ability>();

		/// <summary>
		/// Abilities interrupted while a rule above ABILITY_PRIORITY is active; they are re-queued
		/// and the list is emptied when a rule at or below it takes over.
		/// </summary>
		private List<Ability> _interruptedAbilities = new List<Ability>();

		private StatModule _statModule;
		private ArchetypeModule _archetypeModule;
	
		private Signal<AbilityModule, AbilityConfig> _abilityCooldownStarted = new Signal<AbilityModule, AbilityConfig>();
		public Signal<AbilityModule, AbilityConfig> abilityCooldownStarted { get { return _abilityCooldownStarted; } }
		
		private Signal<AbilityModule, AbilityConfig> _abilityCooldownUpdated = new Signal<AbilityModule, AbilityConfig>();
		public Signal<AbilityModule, AbilityConfig> abilityCooldownUpdated { get { return _abilityCooldownUpdated; } }
		
		private Signal<AbilityModule, AbilityConfig> _abilityCooldownEnded = new Signal<AbilityModule, AbilityConfig>();
		public Signal<AbilityModule, AbilityConfig> abilityCooldownEnded { get { return _abilityCooldownEnded; } }
		
		private Signal<AbilityModule, AbilityConfig> _abilityWaitingForQueue = new Signal<AbilityModule, AbilityConfig>();
		public Signal<AbilityModule, AbilityConfig> abilityWaitingForQueue { get { return _abilityWaitingForQueue; } }
		
		private Signal<AbilityModule, AbilityConfig> _abilityReady = new Signal<AbilityModule, AbilityConfig>();
		public Signal<AbilityModule, AbilityConfig> abilityReady { get { return _abilityReady; } }
		
		private Signal<AbilityModule, AbilityConfig> _abilityChannelStarted = new Signal<AbilityModule, AbilityConfig>();
		public Signal<AbilityModule, AbilityConfig> abilityChannelStarted { get { return _abilityChannelStarted; } }
		
		private Signal<AbilityModule, AbilityConfig> _abilityInterrupted = new Signal<AbilityModule, AbilityConfig>();
		public Signal<AbilityModule, AbilityConfig> abilityInterrupted { get { return _abilityInterrupted; } }
		
		private Signal<AbilityModule, AbilityConfig> _abilityCancelled = new Signal<AbilityModule, AbilityConfig>();
		public Signal<AbilityModule, AbilityConfig> abilityCancelled { get { return _abilityCancelled; } }
		
		private Signal<AbilityModule, AbilityConfig> _abilityChannelEnded = new Signal<AbilityModule, AbilityConfig>();
		public Signal<AbilityModule, AbilityConfig> abilityChannelEnded { get { return _abilityChannelEnded; } }
		
		private Signal<AbilityModule, AbilityConfig> _abilityStarted = new Signal<AbilityModule, AbilityConfig>();
		public Signal<AbilityModule, AbilityConfig> abilityStarted { get { return _abilityStarted; } }
		
		private Signal<AbilityModule, AbilityConfig> _abilityEnded = new Signal<AbilityModule, AbilityConfig>();
		public Signal<AbilityModule, AbilityConfig> abilityEnded { get { return _abilityEnded; } }

		public List<Ability> abilities { get { return _abilities; } }

		public int abilityCount { get { return _abilities.Count; } }

		public AbilityModule(List<AbilityConfig> abilityConfigs, Dictionary<uint,float> consts, bool activeAbilityEnabled, bool passiveAbilityEnabled)
		{
			constants = consts;
			for (int i = 0, Length = abilityConfigs.Count; i < Length; ++i)
			{
				// A config is kept only if its mode is enabled by the matching flag; configs of
				// any other mode are dropped.
				if ((abilityConfigs[i].mode == AbilityModeEnum.ACTIVE && activeAbilityEnabled) || (abilityConfigs[i].mode == AbilityModeEnum.PASSIVE && passiveAbilityEnabled))
				{
					// Overwrites channelDuration on the passed config object itself, so every kept
					// ability channels for the same constant duration.
					abilityConfigs[i].channelDuration = constants[ConstantIdHelper.ABILITY_CHANNEL_VALUE];
					var ability = new Ability(abilityConfigs[i], constants[ConstantIdHelper.ABILITY_START_CHARGE_PERCENT]);
					_abilities.Add(ability);
					// Each ability's timer reports back here, which drives the cooldown-end and
					// channel-end transitions.
					ability.timerElapsed.Bind(OnTimerElapsed);
					_btNameToAbility[abilityConfigs[i].btName] = ability;
				}
			}
		}
		
		public override void Initialize(Environment environment)
		{
			_statModule = owner.GetModule<StatModule>();
			_archetypeModule = owner.GetModule<ArchetypeModule>();

			for (int i = 0, Length = _abilities.Count; i < Length; ++i)
			{
				_abilities[i].Initialize(environment);
			}
			
			// If either module is not yet on the owner, binding waits for moduleAdded. EndCooldown
			// reads the ArchetypeModule for active abilities, so it needs that module by then.
			if (_statModule == null || _archetypeModule == null)
			{
				owner.moduleAdded.Bind(OnModuleAdded);
			}
			else
			{
				BindModulesSignals();
			}
		}
		
		private void OnModuleAdded(Agent a, AbstractModule module)
		{
			if (module is StatModule)
			{
				_statModule = module as StatModule;
			}
			
			if(module is ArchetypeModule)
			{
				_archetypeModule = module as ArchetypeModule;
			}
			
			if (_archetypeModule != null && _statModule != null)
			{
				if (owner.moduleAdded.HasCallback(OnModuleAdded))
				{
					// Unbinding keeps later module additions from binding the stat and archetype
					// signals a second time.
					owner.moduleAdded.Unbind(OnModuleAdded);
				}

				BindModulesSignals();
			}
		}

		private void BindModulesSignals()
		{
			_statModule.buffAdded.Bind(OnBuffUpdate);
			_statModule.buffEdited.Bind(OnBuffUpdate);
			_statModule.buffRemoved.Bind(OnBuffUpdate);
			
			_archetypeModule.ruleChanged.Bind(OnRuleChanged);
		}
		
		private void OnBuffUpdate(StatModule module, Buff buff)
		{
			// Only buffs on the cooldown stat matter. Each such buff passes the stat's current
			// bsCooldown to every ability and fires abilityCooldownUpdated once per ability,
			// whatever its state.
			if (buff.statIndex != (int)StatEnum.BS_COOLDOWN) return;
			
			for (int i = 0, Length = _abilities.Count; i < Length; i++)
			{
				_abilities[i].UpdatedCooldownTimer(module.stat.bsCooldown);
				_abilityCooldownUpdated.Execute(this,_abilities[i].config);
			}
		}

		private void OnRuleChanged(ArchetypeModule module, Fentanor.Type.ArchetypeRule rule)
		{
			// A rule above ABILITY_PRIORITY interrupts active abilities that are waiting for queue
			// or channel. A rule at or below it re-queues every interrupted ability; for example,
			// two interrupted abilities both return to WAITING_FOR_QUEUE and the list is emptied.
			if (rule.priority > GameplayConfig.ABILITY_PRIORITY)
			{
				int abilityLength = _abilities.Count;
				for (int a = 0; a < abilityLength; a++)
				{
					if (abilities[a].config.mode == AbilityModeEnum.PASSIVE) continue;

					if (abilities[a].state == AbilityStateEnum.WAITING_FOR_QUEUE || abilities[a].state == AbilityStateEnum.WAITING_FOR_CHANNEL)
					{
						Interrupt(abilities[a].config.btName);
					}
				}
			}
			else
			{
				var length = _interruptedAbilities.Count;
				for (int a = 0; a < length; a++)
				{
					WaitForQueue(_interruptedAbilities[a].config.btName);
				}
				_interruptedAbilities.Clear();
			}
		}

		private void OnTimerElapsed(Ability ability, AbilityStateEnum state)
		{
			// The timer reports the phase it ran in: a cooldown timer ends the cooldown, a channel
			// timer moves the ability to waiting for start, and any other state is ignored.
			if (state == AbilityStateEnum.COOLINGDOWN)
			{
				EndCooldown(ability.config.btName);
			}
			else if (state == AbilityStateEnum.CHANNELING)
			{
				WaitForStart(ability.config.btName);
			}
		}

		private Ability GetAbilityByBtName(string btName)
		{
			// Throws KeyNotFoundException for a btName that no kept config declared, and so does
			// every public method that takes a btName.
			return _btNameToAbility[btName];
		}
		
		private void ForceStop(string btName)
		{
			var ability = GetAbilityByBtName(btName);
			// Sets STOPPED and fires abilityEnded without checking the current state.
			ability.state = AbilityStateEnum.STOPPED;
			ability.StopTimer();
			_abilityEnded.Execute(this,ability.config);
		}
		
		private void StartCooldown(string btName)
		{
			var ability = GetAbilityByBtName(btName);
			StartCooldown(ability);
		}
		
		private void StartCooldown(Ability ability)
		{
			// At the usage limit no cooldown starts and the ability keeps its current state, for
			// example STOPPED after Cancel.
			if(ability.reachedUsageLimit) return;
			
			// A zero or negative cooldown skips the timer. For an active ability under a rule at
			// or below ABILITY_PRIORITY, this same call ends in WAITING_FOR_QUEUE.
			if (ability.config.cooldownDuration <= 0f)
			{
				EndCooldown(ability.config.btName);
				return;
			}
			
			// True is the argument used for cooldown timers; Channel passes false.
			ability.StartTimer(true);

			ability.state = AbilityStateEnum.COOLINGDOWN;
			_abilityCooldownStarted.Execute(this,ability.config);
		}
		
		private void WaitForQueue(string btName)
		{
			var ability = GetAbilityByBtName(btName);
			ability.state = AbilityStateEnum.WAITING_FOR_QUEUE;
			_abilityWaitingForQueue.Execute(this,ability.config);
		}

		private void WaitForStart(string btName)
		{
			var ability = GetAbilityByBtName(btName);
			
			ability.state = AbilityStateEnum.WAITING_FOR_START;

			// Active abilities announce the end of channeling, and passive ones announce
			// readiness.
			if (ability.config.mode == AbilityModeEnum.ACTIVE)
			{
				_abilityChannelEnded.Execute(this,ability.config);
			}
			else
			{
				_abilityReady.Execute(this,ability.config);
			}
		}

		/// <summary>
		/// Starts a cooldown for every ability, skipping those at their usage limit.
		/// </summary>
		public void StartAbilitiesCooldowns()
		{
			int length = _abilities.Count;
			for (int a = 0; a < length; a++)
			{
				StartCooldown(_abilities[a]);
			}
		}

		public void RestartCooldown(string btName)
		{
			ForceStop(btName);
			StartCooldown(btName);
		}
		
		public void EndCooldown(string btName)
		{
			var ability = GetAbilityByBtName(btName);
			ability.state = AbilityStateEnum.COOLDOWN_ENDED;
			_abilityCooldownEnded.Execute(this,ability.config);
			ability.StopTimer();
			
			// Passive abilities skip the queue. Active ones are interrupted if the current
			// archetype rule outranks ABILITY_PRIORITY, and queued otherwise.
			if (ability.config.mode == AbilityModeEnum.PASSIVE)
			{
				WaitForStart(btName);
			}
			else if (_archetypeModule.currentRule.priority > GameplayConfig.ABILITY_PRIORITY)
			{
				Interrupt(btName);
			}
			else
			{
				WaitForQueue(btName);
			}
		}

		public void Interrupt(string btName)
		{
			var ability = GetAbilityByBtName(btName);
			// Abilities waiting for start, running or cooling down are left alone. Any other
			// state, INTERRUPTED included, is interrupted and appended to _interruptedAbilities.
			if (ability.state == AbilityStateEnum.WAITING_FOR_START || ability.state == AbilityStateEnum.RUNNING || ability.state == AbilityStateEnum.COOLINGDOWN)
				return;
			
			ability.state = AbilityStateEnum.INTERRUPTED;
			ability.StopTimer();
			_interruptedAbilities.Add(ability);
			_abilityInterrupted.Execute(this,ability.config);
		}
		
		public void Cancel(string btName)
		{
			var ability = GetAbilityByBtName(btName);
			// abilityCancelled fires only when cancelling during channeling. In every case
			// abilityEnded fires and a new cooldown starts.
			if (ability.state == AbilityStateEnum.CHANNELING)
			{
				_abilityCancelled.Execute(this,ability.config);
			}
			ForceStop(btName);
			StartCooldown(ability);
		}
		
		public bool WaitForChannel(string btName)
		{
			var ability = GetAbilityByBtName(btName);
			// Only a queued ability may move on to wait for channel, and the return value tells
			// the caller whether it did.
			if (ability.state == AbilityStateEnum.WAITING_FOR_QUEUE)
			{
				ability.state = AbilityStateEnum.WAITING_FOR_CHANNEL;
				_abilityReady.Execute(this,ability.config);
				return true;
			}
			else
			{
				return false;
			}
		}
		
		public void Channel(string btName)
		{
			var ability = GetAbilityByBtName(btName);
			// A zero channel duration goes straight to WAITING_FOR_START in the same call.
			if (ability.config.channelDuration > 0f)
			{
				ability.StartTimer(false);
				ability.state = AbilityStateEnum.CHANNELING;
				_abilityChannelStarted.Execute(this,ability.config);
			}
			else
			{
				WaitForStart(btName);
			}
		}

		public void Start(string btName)
		{
			var ability = GetAbilityByBtName(btName);
			// Counts the use and sets RUNNING without checking the prior state.
			ability.usageCount++;
			ability.state = AbilityStateEnum.RUNNING;
			_abilityStarted.Execute(this,ability.config);
		}

		public AbilityModeEnum GetAbilityModeByBtName(string btName)
		{
			Ability ability = GetAbilityByBtName(btName);
			return ability.config.mode;
		}
		
		public bool HasAbilityReachedUsageLimit(string btName)
		{
			var ability = GetAbilityByBtName(btName);
			return ability.reachedUsageLimit;
		}
		
		public float GetAbilityTimerDuration(string btName)
		{
			var ability = GetAbilityByBtName(btName);
			return ability.timerDuration;
		}
		
		public float GetAbilityDuration(string btName)
		{
			var ability = GetAbilityByBtName(btName);
			return ability.config.abilityDuration;
		}

		public override System.Type Type()
		{
			return typeof(AbilityModule);
		}

		/// <summary>
		/// There is no per-frame work: abilities advance through their timerElapsed signal and the
		/// public transition calls.
		/// </summary>
		public override void Update(Environment environment)
		{}

		public override void Resume()
		{}

		public override void Pause()
		{}
		
		public override void Reset()
		{
			foreach (var ability in _abilities)
			{
				ability.Dispose();
			}
			// Abilities are disposed and removed from the list, while _btNameToAbility still holds
			// its entries.
			_abilities.Clear();
			
			_abilityCooldownStarted.Dispose();
			_abilityCooldownUpdated.Dispose();
			_abilityCooldownEnded.Dispose();
			_abilityChannelStarted.Dispose();
			_abilityCancelled.Dispose();
			_abilityInterrupted.Dispose();
			_abilityStarted.Dispose();
			_abilityEnded.Dispose();
			
			// Expects _statModule to have been found. Only the stat signals are unbound here; the
			// archetype ruleChanged binding stays.
			if(_statModule.buffAdded.HasCallback(OnBuffUpdate)) _statModule.buffAdded.Unbind(OnBuffUpdate);
			if(_statModule.buffEdited.HasCallback(OnBuffUpdate)) _statModule.buffEdited.Unbind(OnBuffUpdate);
			if(_statModule.buffRemoved.HasCallback(OnBuffUpdate)) _statModule.buffRemoved.Unbind(OnBuffUpdate);
		}
	}
}
