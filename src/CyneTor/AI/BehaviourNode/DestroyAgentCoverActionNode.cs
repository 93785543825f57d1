/*
 * Marks the cover stored in each target agent's blackboard for destruction, makes that target's
 * smart-object module cease the cover and clears its hidden agent. It then waits for the
 * environment to report those covers removed. A counter keyed by the running agent's id is raised
 * once per marked cover and lowered by the removal handler, and Complete succeeds when it reads
 * zero. Module lookups are cached by target id.
 */
using System.Collections.Generic;
using CyneTor.AiModule;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiSmartObject;
using CyneTor.Helper;
namespace CyneTor.AI.BehaviourNode
{
	public class DestroyAgentCoverActionNode : ActionBehaviourNode
	{
		private Dictionary<uint, SmartObjectModule> _agentIdToSmartObjectModule = new Dictionary<uint, SmartObjectModule>();

		/// <summary>
		/// Counts covers still awaiting removal. It is keyed by the running agent's id so one node
		/// instance can serve several agents.
		/// </summary>
		private Dictionary<uint, int> _agentIdToCoverToDestroyCount = new Dictionary<uint, int>();

		/// <summary>
		/// Maps a marked cover's id to the agent that requested it, so the removal handler knows
		/// whose counter to lower; a later request for the same cover overwrites the owner.
		/// </summary>
		private Dictionary<uint, uint> _targetSmartCoverIdToAgentId = new Dictionary<uint, uint>();

		private Dictionary<uint, BlackboardModule> _agentIdToBlackboardModule = new Dictionary<uint, BlackboardModule>();

		public DestroyAgentCoverActionNode()
		{
		}

		public override AbstractBehaviourNode Clone()
		{
			return new DestroyAgentCoverActionNode();
		}

		public override void Start()
		{
			_agentIdToCoverToDestroyCount[this.currentAgent.id] = 0;

			// Parameter 0 may hold a single Agent or an AgentSet; if it holds neither, nothing is
			// marked and the node fails.
			if (this.HasData<Agent>(this.GetParametersSymbol(0)))
			{
				Agent targetAgent = this.AccessData<Agent>(this.GetParametersSymbol(0));
				this.DestroyCover(targetAgent);
			}
			else if (this.HasData<AgentSet>(this.GetParametersSymbol(0)))
			{
				AgentSet targetAgentSet = this.AccessData<AgentSet>(this.GetParametersSymbol(0));

				for (int i = 0; i < targetAgentSet.Count; i++)
				{
					this.DestroyCover(targetAgentSet[i]);
				}
			}

			// Zero here means no target had a cover in its blackboard, for example a set of three
			// agents none of which is in cover.
			if (_agentIdToCoverToDestroyCount[this.currentAgent.id] == 0)
			{
				this.Fail();
			}

			_agentIdToCoverToDestroyCount[this.currentAgent.id] = 0;
		}

		private void DestroyCover(Agent targetAgent)
		{
			BlackboardModule targetBlackboard = this.GetModuleFromAgent(targetAgent, _agentIdToBlackboardModule);
			SmartObject cover = targetBlackboard.data.Get<SmartObject>(CoverSmartObjectComponent.COVER, null);

			if (cover == null)
			{
				return;
			}

			cover.data.Set<bool>(CoverSmartObjectComponent.DESTROY, true);

			SmartObjectModule targetSmartObjectModule = this.GetModuleFromAgent(targetAgent, _agentIdToSmartObjectModule);
			targetSmartObjectModule.Cease(cover);
			cover.data.Set<Agent>(CoverHelper.DATA_KEY_HIDDEN_AGENT, null);

			// Binds at most once to the environment event, so marking several covers does not make
			// one removal decrement more than once.
			if (cover.environment.smartObjectRemoved.HasCallback(this.SmartObjectRemovedHandler) == false)
			{
				cover.environment.smartObjectRemoved.Bind(this.SmartObjectRemovedHandler);
			}
			_targetSmartCoverIdToAgentId[cover.id] = this.currentAgent.id;
			_agentIdToCoverToDestroyCount[this.currentAgent.id]++;
		}

		private void SmartObjectRemovedHandler(SmartObject smartObject)
		{
			uint agentId;
			// Removals of covers this node never marked are ignored.
			if (_targetSmartCoverIdToAgentId.TryGetValue(smartObject.id, out agentId))
			{
				_agentIdToCoverToDestroyCount[agentId]--;
			}
		}

		public override void Step()
		{
		}

		public override bool Complete()
		{
			// Reads the entry Start creates, so Start must run first for this agent.
			return _agentIdToCoverToDestroyCount[this.currentAgent.id] == 0;
		}

		/// <summary>
		/// Fetches module T on the first request for a target id and reuses the cached instance
		/// afterwards.
		/// </summary>
		private T GetModuleFromAgent<T>(Agent target, Dictionary<uint, T> dictionary) where T : AbstractModule
		{
			if (dictionary.ContainsKey(target.id) == false)
			{
				dictionary[target.id] = target.GetModule<T>();
			}

			return dictionary[target.id];
		}
	}
}
