/*
 * Tracks an agent's current and maximum health and announces every change through signals. Health
 * changes come in through SetHealth, DeltaHealth, or over-time effects, which are kept one per
 * origin agent id and feed each tick back into DeltaHealth. Before healthChanged fires, each
 * DeltaHealth records the damage type, the origin agent and team, and the signed change actually
 * applied, so listeners read these last* properties while handling the signal. Kill and Resurrect
 * only flip isAlive and raise their own signals, separately from the health value. The module also
 * keeps the set of agents registered as targeting it and signals each change to that set.
 */
using System;
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Signal;
using CyneTor.Enum;
using CyneTor.Type;
using UnityEngine;

namespace CyneTor.AiModule
{
	public class HealthModule : AbstractModule
	{
		/// <summary>
		/// Raised after each write to health, once the last* fields already describe that change.
		/// </summary>
		protected Signal<HealthModule> _healthChanged = new Signal<HealthModule>();
		protected Signal<HealthModule> _killed = new Signal<HealthModule>();
		protected Signal<HealthModule> _resurrected = new Signal<HealthModule>();
		protected float _maxHealth;
		protected float _health;
		protected DamageTypeEnum _lastDamageType;
		protected float _lastDamageDelta;
		/// <summary>
		/// uint.MaxValue means no origin has been recorded yet; DeltaHealth overwrites it.
		/// </summary>
		protected uint _lastOriginAgentId = uint.MaxValue;
		protected uint _lastRawOriginAgentId = uint.MaxValue;
		protected string _lastOriginTeamName = string.Empty;

		/// <summary>
		/// Keyed by the origin agent's id, so each source has at most one running effect.
		/// </summary>
		protected Dictionary<uint, HealthEffect> _healthEffects = new Dictionary<uint, HealthEffect>();

		protected bool _isAlive = true;

		private AgentSet _targetedByAgentSet = new AgentSet();
		private Signal<HealthModule> _targetedByAgentSetChanged = new Signal<HealthModule>();

		public Signal<HealthModule> healthChanged { get { return _healthChanged; } }
		public Signal<HealthModule> killed { get { return _killed; } }
		public Signal<HealthModule> resurrected { get { return _resurrected; } }

		public float health { get { return _health; } }
		public float maxHealth { get { return _maxHealth; } }
		/// <summary>
		/// For example, 25 health of 100 max gives 0.25.
		/// </summary>
		public float healthRatio { get { return ( health / maxHealth ); } }
		public bool isAlive { get { return _isAlive; } }
		public DamageTypeEnum lastDamageType { get { return _lastDamageType; } }
		public float lastDamageDelta { get { return _lastDamageDelta; } }
		public uint lastOriginAgentId { get { return _lastOriginAgentId; } }
		public uint lastRawOriginAgentId { get { return _lastRawOriginAgentId; } }
		public string lastOriginTeamName { get { return _lastOriginTeamName; } }
		public AgentSet targetedByAgentSet { get { return _targetedByAgentSet; } }
		public Signal<HealthModule> targetedByAgentSetChanged { get { return _targetedByAgentSetChanged; } }

		/// <summary>
		/// The agent starts at full health, with max and current health both set to the given
		/// value.
		/// </summary>
		public HealthModule(float health)
		{
			_maxHealth = health;
			_health = health;
		}


		public override void Initialize(Fentanor.AI.Core.Msa.Environment environment) { }

		/// <summary>
		/// Shorthand for a NORMAL-type change with no extra parameters.
		/// </summary>
		public void DeltaHealth(float health, uint originAgentId, string originAgentTeamName, bool isAoe = false)
		{
			DeltaHealth(health, DamageTypeEnum.NORMAL, originAgentId, originAgentTeamName, isAoe, new object[] { });
		}
		/// <summary>
		/// Writes the value without clamping. It leaves damage type and origin as the previous
		/// DeltaHealth set them; going from 80 to 50 records a delta of -30.
		/// </summary>
		public void SetHealth(float health)
		{
			float oldHealth = _health;
			_health = health;
			_lastDamageDelta = _health - oldHealth;
			_healthChanged.Execute(this);
		}

		/// <summary>
		/// Negative values damage and positive values heal. The result is clamped to the range 0 to
		/// maxHealth, and lastDamageDelta holds the change actually applied: at 10 health, a delta
		/// of -25 gives 0 health and a delta of -10. Reaching zero does not call Kill.
		/// </summary>
		public virtual void DeltaHealth(float deltaHealth, DamageTypeEnum damageTypeEnum, uint originAgentId, string originAgentTeamName, bool isAoe = false, params object[] parameters)
		{
			_lastDamageType = damageTypeEnum;
			_lastRawOriginAgentId = originAgentId;
			_lastOriginAgentId = originAgentId;
			_lastOriginTeamName = originAgentTeamName;
			float oldHealth = _health;
			_health = Mathf.Clamp(_health + deltaHealth, 0, _maxHealth);
			_lastDamageDelta = _health - oldHealth;
			_healthChanged.Execute(this);
		}

		public void AddHealthEffect(float deltaHealth, float duration, Agent originAgent, DamageTypeEnum type)
		{
			HealthEffect currentEffect = null;

			// originAgent must be non-null, because its id is the dictionary key.
			if ( !_healthEffects.ContainsKey( originAgent.id ) )
			{
				currentEffect = new HealthEffect(duration, deltaHealth, originAgent, type);
				_healthEffects.Add( originAgent.id, currentEffect );

				// The handlers are bound only when the effect is created, so refreshing an
				// existing effect does not bind them twice.
				currentEffect.ticked.Bind(new Action<AbstractOverTimeEffect>(HealthEffectTickedHandler));
				currentEffect.ended.Bind(new Action<AbstractOverTimeEffect>(HealthEffectEndedHandler));
			}
			else
			{
				currentEffect = _healthEffects[originAgent.id];

				// When the same source applies an effect again, its existing effect is
				// strengthened and its timer restarted instead of a second effect being added.
				currentEffect.ImproveDeltaHealthPerTick(deltaHealth, duration);
				currentEffect.RefreshTimer();
			}
		}

		private void HealthEffectTickedHandler(AbstractOverTimeEffect overTimeEffect)
		{
			HealthEffect healthEffect = (overTimeEffect as HealthEffect);
			// Each tick goes through the full DeltaHealth path, so listeners see the effect's type
			// and origin, with bsSkillDmg as the only extra parameter.
			DeltaHealth(healthEffect.deltaHealthPerTick, healthEffect.damageType, healthEffect.originAgentId, healthEffect.originAgentTeamName, false, new object[] { healthEffect.bsSkillDmg } );
		}
		private void HealthEffectEndedHandler(AbstractOverTimeEffect overTimeEffect)
		{
			HealthEffect healthEffect = (overTimeEffect as HealthEffect);

			healthEffect.Dispose();

			// Removal finds the entry only if originAgentId equals the id used as the key in
			// AddHealthEffect.
			_healthEffects.Remove( healthEffect.originAgentId );
		}

		public void RegisterForTargetedByAgentSet( Agent agent )
		{
			_targetedByAgentSet.agents.Add( agent );
			// The change signal fires after every add or remove call.
			_targetedByAgentSetChanged.Execute( this );
		}
		public void DeregisterForTargetedByAgentSet( Agent agent )
		{
			_targetedByAgentSet.agents.Remove( agent );
			_targetedByAgentSetChanged.Execute( this );
		}

		public override void Update(Fentanor.AI.Core.Msa.Environment environment) {}

		public void Kill()
		{
			// Health is left unchanged; only the alive flag and the signal are affected.
			_isAlive = false;
			_killed.Execute(this);
		}
		public void Resurrect()
		{
			_isAlive = true;
			resurrected.Execute(this);
		}

		public override void Pause() {}

		public override void Resume() {}

		public override void Reset()
		{
			// Running effects are disposed before the dictionary is cleared, so their ticks no
			// longer reach this module.
			foreach( HealthEffect healthEffect in _healthEffects.Values )
			{
				healthEffect.Dispose();
			}
			_healthEffects.Clear();

			// Disposes the healthChanged, killed and targeted-by signals.
			_healthChanged.Dispose();
			_killed.Dispose();

			_targetedByAgentSet.agents.Clear();
			_targetedByAgentSetChanged.Dispose();
		}

		public override System.Type Type()
		{
			return typeof(HealthModule);
		}
	}
}
