/*
 * Complete fetches the agent from parameter symbol 0 and stores its actor's position on output
 * symbol 0.
 */
using Fentanor.AI.Core.Msa.Module;

namespace CyneTor.AI.BehaviourNode
{
    public class GetAgentPositionActionNode : ActionBehaviourNode
    {
        public GetAgentPositionActionNode() : base()
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new GetAgentPositionActionNode();
        }

        public override void Start()
        {
        }

        public override void Step()
        {
        }

        public override bool Complete()
        {
            Fentanor.AI.Core.Msa.Agent agent = AccessData<Fentanor.AI.Core.Msa.Agent>(GetParametersSymbol(0));
            // A null agent calls Fail and returns false, and no position is written.
            if (agent == null)
            {
                Fail();
                return false;
            }

            UpdateData(
                GetOutputSymbol(0),
                agent.actor.position
                );

            return true;
        }
    }
}
