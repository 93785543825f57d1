/*
 * Plays bullet-impact effects on its owner when it takes normal or critical damage from another
 * agent. Initialize looks for the owner's HealthModule right away or waits for it through
 * moduleAdded, and then subscribes to healthChanged and killed. On each loss of health, the
 * attacker's weapon family is read from its blackboard soldier config and mapped to an impact
 * effect type. That effect type is cached per attacker id and then played. A kill calls Reset,
 * which clears the cache and removes every subscription.
 */
using System;
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.Type;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Service;
using CyneTor.Type;
using UnityEngine;

namespace CyneTor.AiModule
{
	public class ImpactFxModule : AbstractFxModule
	{
		private HealthModule _healthModule;
		/// <summary>
		/// Every attacker seen gets an entry, including NONE, so the blackboard lookup runs once
		/// per attacker until Reset.
		/// </summary>
		private Dictionary<uint, FxEnum> _agentIdToBulletImpactFxType = new Dictionary<uint, FxEnum>();

		public ImpactFxModule(SF_FxService fxService)
			: base(fxService)
		{ }

		public override System.Type Type()
		{
			return typeof ( ImpactFxModule );
		}

		public override void Initialize(Fentanor.AI.Core.Msa.Environment environment)
		{
			base.Initialize(environment);

			_healthModule = _owner.GetModule<HealthModule>();
			// When the owner has no HealthModule yet, subscribing waits until one is added.
			if ( _healthModule == null )
			{
				_owner.moduleAdded.Bind(new Action<Agent, AbstractModule>(OnModuleAdded));
			}
			else
			{
				OnHealthModuleAdded();
			}
		}

		public override void Reset()
		{
			base.Reset();

			_agentIdToBulletImpactFxType.Clear();

			// Each unbind is guarded by HasCallback, so Reset works whether or not the bindings
			// were ever made.
			if ( _owner != null && _owner.moduleAdded.HasCallback(new Action<Agent, AbstractModule>(OnModuleAdded)))
				_owner.moduleAdded.Unbind(new Action<Agent, AbstractModule>(OnModuleAdded));
			if ( _healthModule != null )
			{
				if (_healthModule.healthChanged.HasCallback(new Action<HealthModule>(OnHealthChanged))) 
					_healthModule.healthChanged.Unbind(new Action<HealthModule>(OnHealthChanged));

				if (_healthModule.killed.HasCallback(new Action<HealthModule>(OnKilled)))
					_healthModule.killed.Unbind(new Action<HealthModule>(OnKilled));
			}
		}

		private void OnModuleAdded ( Agent a, AbstractModule module )
		{
			if ( module is HealthModule )
			{
				_healthModule = (HealthModule)module;
				// The handler is unbound after the first HealthModule, so modules added later do
				// not cause a second subscription.
				_owner.moduleAdded.Unbind(new Action<Agent, AbstractModule>(OnModuleAdded));

				OnHealthModuleAdded();
			}
		}
		private void OnHealthModuleAdded()
		{
			_healthModule.healthChanged.Bind(new Action<HealthModule>(OnHealthChanged));
			_healthModule.killed.Bind(new Action<HealthModule>(OnKilled));
		}

		private void OnHealthChanged(HealthModule a)
		{
			// Only losses of health count; heals and zero changes play nothing.
			if ( _healthModule.lastDamageDelta < 0 )
			{
				if (_healthModule.lastDamageType == DamageTypeEnum.NORMAL ||
					_healthModule.lastDamageType == DamageTypeEnum.NORMAL_CRITICAL) 
				{
					Agent originAgent = _environment.GetAgentById(_healthModule.lastOriginAgentId);
					// When no agent is found for the recorded origin id, no effect is played.
					if (originAgent != null) 
					{
						if (!_agentIdToBulletImpactFxType.ContainsKey(_healthModule.lastOriginAgentId))
						{
							BlackboardModule originAgentBlackboard = originAgent.GetModule<BlackboardModule>();
							// A missing blackboard or soldier config is cached as NONE.
							SoldierConfig soldierConfig = originAgentBlackboard == null ? null : originAgentBlackboard.data.Get<SoldierConfig>(BlackboardHelper.SOLDIER);

							_agentIdToBulletImpactFxType.Add ( _healthModule.lastOriginAgentId,
								soldierConfig == null ? FxEnum.NONE : GetBulletImpactFxType ( soldierConfig.weaponFamilyId ) );
						}

						// The critical flag is passed only when the last damage type was
						// NORMAL_CRITICAL.
						PlayInGameFxBehaviour ( 
							_agentIdToBulletImpactFxType[originAgent.id],
							originAgent, 
							-1, 
							_healthModule.lastDamageType == DamageTypeEnum.NORMAL_CRITICAL );
					}
				}
			}
		}

		private FxEnum GetBulletImpactFxType ( uint weaponFamilyId )
		{
			// Maps weapon family ids to impact effects, and any id not listed gives NONE.
			switch (weaponFamilyId)
			{
				case 3218560014u:
					return FxEnum.BULLET_IMPACT_AR;

				case 3749973106u:
				case 1779200635u:
					return FxEnum.BULLET_IMPACT_SMG;

				case 844630972u:
					return FxEnum.BULLET_IMPACT_SNP;

				case 755285052u:
					return FxEnum.BULLET_IMPACT_LMG;

				case 1920085262u:
					return FxEnum.BULLET_IMPACT_SG;

				default:
					return FxEnum.NONE;
			}
		}

		private void OnKilled(HealthModule a)
		{
			// After a kill, Reset stops further impact effects for this owner.
			Reset();
		}
	}
}
