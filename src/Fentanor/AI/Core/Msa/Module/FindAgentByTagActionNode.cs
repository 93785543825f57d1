/*
 * Looks up an agent by a string tag and writes it to output symbol 0. Start clears the result for
 * the running agent, and Step queries the environment only while no agent has been found. Complete
 * then either fails and returns false or stores the found agent and returns true. Results are kept
 * per agent id, so searches by different agents on one node instance stay apart.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using System.Collections.Generic;

namespace Fentanor.AI.Core.Msa.Module
{
    /// <summary>
    /// Node Action: FindAgentByTag
    /// 
    /// <para>
    /// Parameters:
    ///			0: Tag             (string)
    ///           
    /// Properties:
    ///			0: FOUND           (Agent) Agent found
    /// </para>
    /// </summary>
    public class FindAgentByTagActionNode : ActionBehaviourNode
    {
        /// <summary>
        /// Agents targets per agent
        /// </summary>
        private Dictionary<uint, Agent> _agentToFind = new Dictionary<uint, Agent>();

        public override void Start()
        {
            _agentToFind[base.currentAgent.id] = null;
        }

        public override void Step()
        {
            if (_agentToFind[base.currentAgent.id] == null)
                _agentToFind[base.currentAgent.id] = base.currentAgent.environment.GetAgentByTag(base.AccessData<string>(GetParametersSymbol(0)));
        }

        public override bool Complete()
        {
            if (_agentToFind[base.currentAgent.id] == null)
            {
                base.Fail();
                return false;
            }
            else
            {
                base.UpdateData<Agent>(base.GetOutputSymbol(0), _agentToFind[base.currentAgent.id]);
                return true;
            }
        }

        public override AbstractBehaviourNode Clone()
        {
            return new FindAgentByTagActionNode();
        }
    }
}
