/*
 * Keeps an agent's current target and announces changes through targetAgentChanged. SetTargetAgent
 * does nothing for the same agent; otherwise it deregisters from the old target's HealthModule and
 * unbinds its killed handler, then registers with the new target and binds it before firing the
 * signal. A target's death clears the target through the same path.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Signal;
using System;

namespace CyneTor.AiModule
{
    public class TargetModule : AbstractModule
	{
		private Agent _targetAgent;
		private Signal<TargetModule> _targetAgentChanged = new Signal<TargetModule>();

		public Agent targetAgent
		{
			get
			{
				return _targetAgent;
			}
		}

		public Signal<TargetModule> targetAgentChanged
		{
			get
			{
				return _targetAgentChanged;
			}
		}

		public override System.Type Type()
		{
			return typeof(TargetModule);
		}

		public override void Initialize(Fentanor.AI.Core.Msa.Environment environment)
		{
		}

		/// <summary>
		/// A non-null target must have a HealthModule, since its result is used without a null
		/// check.
		/// </summary>
		public void SetTargetAgent(Agent agent)
		{
			if (_targetAgent != agent)
			{
				if (_targetAgent != null)
				{
					HealthModule targetHealthModule = _targetAgent.GetModule<HealthModule>();
					targetHealthModule.DeregisterForTargetedByAgentSet(_owner);

					if (targetHealthModule.killed.HasCallback(OnTargetKilled))
					{
						targetHealthModule.killed.Unbind(OnTargetKilled);
					}
				}

				_targetAgent = agent;

				if (_targetAgent != null)
				{
					HealthModule targetHealthModule = _targetAgent.GetModule<HealthModule>();
					targetHealthModule.RegisterForTargetedByAgentSet(_owner);
					targetHealthModule.killed.Bind(OnTargetKilled);
				}

				targetAgentChanged.Execute(this);
			}
		}

		/// <summary>
		/// Clearing through SetTargetAgent fires targetAgentChanged, so listeners such as
		/// StrafingModule drop the dead target.
		/// </summary>
		private void OnTargetKilled(HealthModule targetHealthModule)
		{
			SetTargetAgent(null);
		}

		public override void Update(Fentanor.AI.Core.Msa.Environment environment)
		{
		}

		public override void Pause()
		{
		}

		public override void Resume()
		{
		}

		/// <summary>
		/// Clears the target without firing targetAgentChanged, and skips the unbind when the
		/// target has no HealthModule.
		/// </summary>
		public override void Reset()
		{
			if (_targetAgent != null)
			{
				HealthModule targetHealthModule = _targetAgent.GetModule<HealthModule>();

				if (targetHealthModule != null)
				{
					if (targetHealthModule.killed.HasCallback(OnTargetKilled))
					{
						targetHealthModule.killed.Unbind(OnTargetKilled);
					}
				}

				_targetAgent = null;
			}
		}
	}
}
