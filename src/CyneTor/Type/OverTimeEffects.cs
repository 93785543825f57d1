/*
 * Three over-time effects built on AbstractOverTimeEffect, each of which creates a Timer on
 * environment 0 and starts it in its constructor. HealthEffect spreads a health change evenly
 * across the duration and records which agent caused it. Shield absorbs damage until its value
 * drops to zero or below. Status records a status kind and gets a timer only when its duration is
 * positive.
 */
using System;
using Fentanor.AI.Core.Msa;
using CyneTor.Enum;
using CyneTor.AiModule;
using CyneTor.Helper;

namespace CyneTor.Type
{
	public class HealthEffect : AbstractOverTimeEffect
	{
		private const float TICK_TIME = 1f;

		private uint _originAgentId;
		public uint originAgentId  { get { return _originAgentId; } }

		private Agent _originAgent;
		public Agent originAgent { get { return _originAgent; } }

		private float _deltaHealthPerTick;
		public float deltaHealthPerTick { get { return _deltaHealthPerTick; } }

		private float _bsSkillDmg;
		public float bsSkillDmg { get { return _bsSkillDmg; } }

		private string _originAgentTeamName = string.Empty;
		public string originAgentTeamName { get { return _originAgentTeamName; } }

		private DamageTypeEnum _damageType = DamageTypeEnum.ABILITY;
		public DamageTypeEnum damageType { get { return _damageType; } }

		// --------------------------
		public HealthEffect(float duration, float deltaHealth, Agent originAgent, DamageTypeEnum damageType)
		{
			// Converts the total change into a per-second rate: -30 over 3 seconds gives -10 per
			// tick. A duration of 0 yields infinity or NaN.
			_deltaHealthPerTick = deltaHealth/duration;
			
			_originAgent = originAgent;
			_originAgentId = originAgent.id;
			// Captured once at construction; 0 when the origin agent has no StatModule.
			_bsSkillDmg = (originAgent.GetModule<StatModule>() != null) ? originAgent.GetModule<StatModule>().stat.bsSkillDmg : 0;
			_originAgentTeamName = originAgent.team.name;
			_damageType = damageType;

			// track parent agent 
			if(_originAgent.job.name == JobHelper.DEPLOYED)
			{
				// For a deployed origin, credit moves to the parent when FamilyModule reports a
				// parentId other than uint.MaxValue; the team name and bsSkillDmg were read
				// earlier, so they still come from the deployed agent.
				FamilyModule fModule = _originAgent.GetModule<FamilyModule>();
				if(fModule != null && fModule.parentId != uint.MaxValue)
				{
					_originAgent = fModule.parent;
					_originAgentId = fModule.parentId;
				}
			}

			// init timer
			_timer = new Timer(duration, TICK_TIME, false, EnvironmentManager.instance.GetEnvironment(0));
			StartTimer();
		}

		public void ImproveDeltaHealthPerTick(float deltaHealth, float duration)
		{
			// Adds a second rate on top of the current one without changing the timer: a rate of
			// -10 plus -20 over 4 seconds gives -15 per tick.
			_deltaHealthPerTick += deltaHealth / duration;
		}
	}

	public class Shield : AbstractOverTimeEffect
	{
		private float _baseValue;
		public float baseValue { get { return _baseValue; }  }

		private float _currentValue;
		public float currentValue { get { return _currentValue; } }

		public Timer timer { get { return _timer; } }

		// --------------------------
		public Shield(float duration, float baseValue)
		{
			_baseValue = baseValue;
			_currentValue = baseValue;

			_timer = new Timer(duration, false, EnvironmentManager.instance.GetEnvironment(0));
			StartTimer();
		}

		public void ApplyDamage(float damage)
		{
			// Damage larger than the remaining value drives currentValue below zero; it is not
			// clamped.
			_currentValue -= damage;

			if(_currentValue <= 0){
				// At zero or below, the timer is disposed and stopped, ending the shield early;
				// damage exactly equal to the remaining value also ends it.
				_timer.Dispose();
				_timer.Stop();
			}

		}
	}

	public class Status : AbstractOverTimeEffect
	{
		private StatusEnum _statusEnum = StatusEnum.BLIND;
		public StatusEnum statusEnum { get { return _statusEnum; } }

		private uint _originAgentId;
		public uint originAgentId { get { return _originAgentId; } }

		private Agent _originAgent;
		public Agent originAgent { get { return _originAgent; } }

	
		// --------------------------
		public Status(StatusEnum statusEnum, float duration, Agent originAgent)
		{
			_originAgent = originAgent;
			_originAgentId = originAgent.id;
			_statusEnum = statusEnum;

			// With a zero or negative duration, no timer is created here and StartTimer is not
			// called.
			if(duration > 0)
			{
				_timer = new Timer(duration, false, EnvironmentManager.instance.GetEnvironment(0));
				StartTimer();
			}
		}
	}
}
