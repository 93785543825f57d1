/*
 * Builds a new agent set from the running agent's vision module on every Evaluate and writes it to
 * the first output. Vision modules are cached per agent id on first Initialize.
 */
using System;
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.Type;

namespace Fentanor.AI.FSM.Action.Vision
{
    public class VisibleAgentsFSMAction : AbstractFSMAction
    {
        private Dictionary<uint, VisionModule> _visionModule = new Dictionary<uint, VisionModule>();

        #region implemented abstract members of AbstractFSMAction

        public override AbstractFSMAction Clone()
        {
            return new VisibleAgentsFSMAction();
        }

		public override void Initialize()
		{
			if(!_visionModule.ContainsKey(currentAgent.id)) _visionModule[currentAgent.id] = currentAgent.GetModule<VisionModule>();
		}

        public override void Evaluate()
        {
            var agentSet = new AgentSet();
            // The set is filled from the module's near-agent ids and distances, resolved against
            // the environment; a new AgentSet is made on each call rather than reusing the
            // previous output.
            agentSet.SetNearAgentList(currentAgent.environment, _visionModule[currentAgent.id].nearAgentsId, _visionModule[currentAgent.id].nearAgentsDistance);
            UpdateData<AgentSet>(GetOutputSymbol(0), agentSet);
        }
        #endregion
    }
}
