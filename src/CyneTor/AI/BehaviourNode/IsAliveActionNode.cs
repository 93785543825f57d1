/*
 * A condition node that succeeds only when the agent in parameter 0 has a HealthModule reporting
 * alive. A null agent, a missing module or a dead agent all call Fail. Complete returns true
 * either way, so failure is signalled only through Fail.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;

namespace CyneTor.AI.BehaviourNode
{
    public class IsAliveActionNode : ActionBehaviourNode
    {
        //-----------------------------------------------------------------------

        public IsAliveActionNode() {}

        //-----------------------------------------------------------------------

        public override AbstractBehaviourNode Clone()
        {
            return new IsAliveActionNode();
        }

        //-----------------------------------------------------------------------

        public override void Start()
        {
        }

        //-----------------------------------------------------------------------

        public override void Step()
        {
        }

        //-----------------------------------------------------------------------

        public override bool Complete()
        {
            Agent agent = AccessData<Agent>(GetParametersSymbol(0));
            // The null checks come first, so short-circuit evaluation never reads isAlive from a
            // missing module.
            if (agent == null || agent.GetModule<HealthModule>() == null
                || !agent.GetModule<HealthModule>().isAlive)
            {
                Fail();
            }
            return true;
        }
    }
}
