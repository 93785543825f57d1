/*
 * Looks up an agent in the current agent's environment by a tag read from parameter 0 and writes
 * that agent to output 0.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.FSM;
using UnityEngine;

namespace Fentanor.AI.FSM
{
	public class PickAgentByTagFSMAction : AbstractFSMAction
	{
		public override void Initialize()
		{
            // The tag is read once per agent id and then cached, while the output is reset to null
            // on every Initialize.
            if (!_tag.ContainsKey(currentAgent.id))		            _tag[currentAgent.id]		        = AccessData<string>(GetParametersSymbol(0));
            UpdateData(GetOutputSymbol(0), (Agent)null);
		}

		public override void Evaluate()
		{ 
			Agent targetAgent = currentAgent.environment.GetAgentByTag(_tag[currentAgent.id] );

			// When no agent matches, the output keeps its previous value, which is null right
			// after Initialize.
			if (targetAgent  != null)
				UpdateData(GetOutputSymbol(0), targetAgent);
		}

		public override AbstractFSMAction Clone()
		{
			return new PickAgentByTagFSMAction();
		}

		private Dictionary<uint,string>	                        _tag		= new Dictionary<uint,string>();
	}
}
