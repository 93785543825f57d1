using CyneTor.AiModule;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiSmartObject;
using CyneTor.Helper;
using UnityEngine;

namespace CyneTor.AI.BehaviourNode
{
	/// <summary>
	/// Start and Step do nothing, so all the work happens when the node is polled for completion.
	/// </summary>
	public class FreeOutOfCoverActionNode : ActionBehaviourNode
	{

		public FreeOutOfCoverActionNode()
		{
		}

		public override AbstractBehaviourNode Clone()
		{
			return new FreeOutOfCoverActionNode();
		}

		public override void Start()
		{
		}

		public override void Step()
		{
		}

		/// <summary>
		/// If parameter 0's hidden agent is the running agent, clears that entry and registers a
		/// null agent on its OutOfCoverSmartObjectComponent. Returns true in every case, including
		/// for a null cover.
		/// </summary>
		public override bool Complete()
		{
			SmartObject cover = this.AccessData<SmartObject>(this.GetParametersSymbol(0));
			if (cover == null)
			{
				return true;
			}

			Agent agentInCover = cover.data.Get<Agent>(OutOfCoverHelper.DATA_KEY_HIDDEN_AGENT, null);
			if (agentInCover == this.currentAgent)
			{
				cover.data.Set<Agent>(CoverHelper.DATA_KEY_HIDDEN_AGENT, null);

				cover.GetComponent<OutOfCoverSmartObjectComponent>().RegisterAgent(null);
			}

			return true;
		}
 	}
}
