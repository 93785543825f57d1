/*
 * Opposite of the agent-exists condition. It makes the same environment lookup for the agent under
 * the first parameter's symbol, and scores 1.0 when that agent is absent and 0.0 while it is
 * present.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.FSM;

namespace Fentanor.AI.FSM.Connection
{
    public class AgentRemovedFSMConnection : AbstractFSMConnection
    {
        public override AbstractFSMConnection Clone()
        {
            return (new AgentRemovedFSMConnection());
        }
        public override float Evaluate()
        {
            if (currentAgent.environment.HasAgent(AccessData<Agent>(GetParametersSymbol(0))))
                return 0.0f;
            else
                return 1.0f;
        }
    }
}
