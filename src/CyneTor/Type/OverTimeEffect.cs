/*
 * Effects that run on a timer. The abstract base owns an optional Timer and relays its ticks and
 * its stop as the ticked and ended signals, each carrying the effect itself; subclasses assign the
 * timer and call StartTimer. Buff holds a flat and a percentage change to one stat, with ids drawn
 * from a shared static counter unless one is given. A Buff runs a timer only when built with a
 * positive duration. DamageReflection collects reflected damage per agent and, on every 0.2 second
 * tick, applies it to those agents' health in the name of the agent that owns the effect.
 */
using System.Collections.Generic;
using CyneTor.Enum;
using CyneTor.AiModule;
using Signal;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;

namespace CyneTor.Type
{
	public abstract class AbstractOverTimeEffect
	{
		/// <summary>
		/// Null for effects without a duration. timeLeft, RefreshTimer and AddTimeToTimer read it,
		/// so they need hasTimer to be true.
		/// </summary>
		protected Timer _timer;

		private Signal<AbstractOverTimeEffect> _ticked = new Signal<AbstractOverTimeEffect>();
		private Signal<AbstractOverTimeEffect> _ended = new Signal<AbstractOverTimeEffect>();

		protected AbstractOverTimeEffect()
		{
		}

		public Signal<AbstractOverTimeEffect> ticked
		{
			get { return _ticked; }
		}

		public Signal<AbstractOverTimeEffect> ended
		{
			get { return _ended; }
		}


		public bool hasTimer
		{
			get { return _timer != null; }
		}

		public float timeLeft
		{
			get { return _timer.remainingTime; }
		}

		protected void StartTimer()
        {
            // Meant to be called once, after _timer is assigned; each call binds the relay
            // handlers again.
            _timer.Start();

            _timer.ticked.Bind(TimerTickedHandler);
            _timer.stopped.Bind(TimerStoppedHandler);
        }

        private void TimerTickedHandler(Timer t)
		{
			_ticked.Execute(this);
		}

		//Off!
		private void TimerStoppedHandler(Timer t)
		{
			_ended.Execute(this);
		}

		public virtual void Dispose()
		{
			if (_timer != null)
			{
				// Both the timer and the two signals are disposed, so the effect cannot be reused
				// after this call.
				_timer.Dispose();

				if (_timer.isRunning)
				{
					_timer.Stop();
				}
			}

			_ticked.Dispose();
			_ended.Dispose();
		}

		public void RefreshTimer()
		{
			_timer.Reset(false);
		}

		public void RefreshTimer(float duration)
		{
			// Sets a new total time, then resets the countdown from it.
			_timer.SetTime(duration);
			RefreshTimer();
		}

		public void AddTimeToTimer(float duration)
		{
			_timer.AddTime(duration);
		}
	}

	public class Buff : AbstractOverTimeEffect
	{
		/// <summary>
		/// Shared by all Buff instances. It starts at 1 and advances only through GetNextId, so
		/// constructors given an explicit id leave it unchanged.
		/// </summary>
		private static int _buffIds = 1;

		public float statFlatValue;
		public float statPercentValue;

		private int _buffId = -1;

		private int _statIndex = -1;

		public bool isRemovable = true;
		public bool isDuplicable = true;

		public Buff(int buffId, int statIndex, float statFlatValue, float percentValue, bool isRemovable, bool isDuplicable)
		{
			InitializeBaseParameters(buffId, statIndex, statFlatValue, percentValue, isRemovable, isDuplicable);
		}

		public Buff(int statIndex, float statFlatValue, float percentValue, bool isRemovable = true, bool isDuplicable = true)
		{
			InitializeBaseParameters(GetNextId(), statIndex, statFlatValue, percentValue, isRemovable, isDuplicable);
		}

		public Buff(int buffId, int statIndex, float statFlatValue, float percentValue, float duration, bool isRemovable, bool isDuplicable)
		{
			InitializeBaseParameters(buffId, statIndex, statFlatValue, percentValue, isRemovable, isDuplicable);

            //Duration
            if (duration > 0)
            {
                // Only a positive duration creates and starts a timer. With zero or a negative
                // duration, the buff has no timer and duration reads float.MinValue.
                _timer = new Timer(duration, false, EnvironmentManager.instance.GetEnvironment(0));
                StartTimer();
            }
		}

		public Buff(Buff buff)
		{
			// The copy keeps the source's id instead of drawing a new one.
			InitializeBaseParameters(buff.id, buff.statIndex, buff.statFlatValue, buff.statPercentValue, buff.isRemovable, buff.isDuplicable);

            //Duration
            if (buff.duration > 0)
            {
                // The copy gets a timer with the same total time, but it is not started here and
                // its signals are not relayed.
                _timer = new Timer(buff.duration, false, EnvironmentManager.instance.GetEnvironment(0));
            }
        }

		public int id
		{
			get { return _buffId; }
		}

		public int statIndex
		{
			get { return _statIndex; }
		}

		public bool isDebuff
		{
			// The sum of the two values decides: flat 5 with percent -10 gives -5, so the buff
			// counts as a debuff.
			get { return statFlatValue + statPercentValue < 0; }
		}

		public float duration
		{
			get { return hasTimer ? _timer.time : float.MinValue; }
		}

		public static int GetNextId()
		{
			// Post-increment: the first call returns 1, the next returns 2.
			return _buffIds++;
		}

		private void InitializeBaseParameters(int buffId, int statIndex, float flatValue, float percentValue, bool removable, bool duplicable)
		{
			_buffId = buffId;
			_statIndex = statIndex;
			statFlatValue = flatValue;
			statPercentValue = percentValue;

			isRemovable = removable;
			isDuplicable = duplicable;
		}

		public override string ToString()
		{
			return "Buff id:" + id + ", statIndex:" + (StatEnum)_statIndex + ", Flatvalue :" + statFlatValue + ", Percentvalue :" + statPercentValue;
		}
	}

	public class DamageReflection : AbstractOverTimeEffect
    {
        private const float TICK_TIME = 0.2f;
		private Agent _originAgent;
		private float _percentage;
		private Dictionary<uint, StatModule> _agentIdToStatModule = new Dictionary<uint, StatModule>();
        private Dictionary<uint, AiModule.HealthModule> _agentIdToHealthModule = new Dictionary<uint, AiModule.HealthModule>();
        /// <summary>
        /// Pending amounts per agent id, drained on each tick; as a stack, the latest amount is
        /// applied first.
        /// </summary>
        private Dictionary<uint, Stack<float>> _agentIdToDamageReflected = new Dictionary<uint, Stack<float>>();

        /// <summary>
        /// Agents in the order they were first seen; none is removed before Dispose.
        /// </summary>
        private List<Agent> _agents = new List<Agent>();

		public DamageReflection(Agent originAgent, float duration, float reflectionPercentage)
        {
			_originAgent = originAgent;
			_percentage = reflectionPercentage;
			_timer = new Timer(duration, TICK_TIME, false, EnvironmentManager.instance.GetEnvironment(0));
            // Each timer tick applies the pending damage, in addition to the ticked relay bound in
            // StartTimer.
            _timer.ticked.Bind(ApplyDamageReflectionOnTick);
            StartTimer();
        }

		public Agent originAgent
		{
			get { return _originAgent; }
		}

		public float percentage
		{
			get { return _percentage; }
		}

		public void AddDamageReflected(Agent agent, float amount)
		{
			// The first amount for an agent registers it and creates its stack.
			if (!_agents.Contains(agent))
			{
				_agents.Add(agent);
				_agentIdToDamageReflected.Add(agent.id, new Stack<float>());
			}

			_agentIdToDamageReflected[agent.id].Push(amount);
		}

        /// <summary>
        /// Apply the current damage reflected.
        /// Will not wait for the timer!
        /// </summary>
        public void ForceApplyDamage()
        {
            // Drains every pending stack now, so the next tick does not apply those amounts again.
            ApplyDamageReflectionOnTick(_timer);
        }

		private void ApplyDamageReflectionOnTick(Timer timer)
		{
            AiModule.HealthModule healthModule;
            StatModule statModule;
            int agentsCount = _agents.Count;
			for (int i = 0; i < agentsCount; i++)
            {
                if (_agents[i] == null) continue;
				healthModule = GetModule<AiModule.HealthModule>(_agents[i], ref _agentIdToHealthModule);
                statModule = GetModule<StatModule>(_agents[i], ref _agentIdToStatModule);
                // Agents lacking either module are skipped and keep their pending amounts.
                if (healthModule == null || statModule == null)
                {
                    continue;
                }
                while (_agentIdToDamageReflected[_agents[i].id].Count > 0)
                {
                    // Each amount goes in as ability damage credited to the origin agent and its
                    // team, together with the receiving agent's bsSkillDmg stat value.
                    healthModule.DeltaHealth(_agentIdToDamageReflected[_agents[i].id].Pop(), DamageTypeEnum.ABILITY,
                        _originAgent.id, _originAgent.team.name, false, statModule.stat.bsSkillDmg);
                }
            }
		}

		protected T GetModule<T>(Agent agent, ref Dictionary<uint, T> dictionary) where T : AbstractModule
		{
			if (!dictionary.ContainsKey(agent.id))
			{
				// Looked up once per agent id and cached, even when the result is null, so the
				// agent's GetModule is not called again.
				dictionary.Add(agent.id, agent.GetModule<T>());
			}

			return dictionary[agent.id];
		}

        public override void Dispose()
        {
            // After the timer and signals are released, the origin agent, pending amounts and
            // cached modules are dropped.
            base.Dispose();
			_originAgent = null;
			_agentIdToDamageReflected.Clear();
            _agentIdToHealthModule.Clear();
            _agentIdToStatModule.Clear();
            _agents.Clear();
        }
    }
}
