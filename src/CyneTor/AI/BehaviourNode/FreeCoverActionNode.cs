/*
 * Releases a cover held by the running agent: Start clears the cover's hidden-agent entry only
 * when that entry is the running agent. A null cover or one held by another agent is left as is,
 * and Complete reports success either way.
 */
using CyneTor.AiModule;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiSmartObject;
using CyneTor.Helper;
using UnityEngine;

namespace CyneTor.AI.BehaviourNode
{
	public class FreeCoverActionNode : ActionBehaviourNode
	{

		public FreeCoverActionNode()
		{
		}

		public override AbstractBehaviourNode Clone()
		{
			return new FreeCoverActionNode();
		}

		public override void Start()
		{
			SmartObject cover = this.AccessData<SmartObject>(this.GetParametersSymbol(0));
			if (cover == null)
			{
				return;
			}

			Agent agentInCover = cover.data.Get<Agent>(CoverHelper.DATA_KEY_HIDDEN_AGENT, null);
			if (agentInCover == this.currentAgent)
			{
				cover.data.Set<Agent>(CoverHelper.DATA_KEY_HIDDEN_AGENT, null);
			}

		}

		public override void Step()
		{
		}

		public override bool Complete()
		{
			return true;
		}

 	}
}
