/*
 * Sets an agent's health, in Start, to the float in parameter 1. The agent is parameter 0 if it
 * holds an Agent, otherwise the current agent. Step does nothing, and Complete returns true.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using CyneTor.AI.BehaviourNode;

namespace CyneTor.AiScripts.BehaviourNode
{
    public class SetHpActionNode : AbstractGenericActionNode<HealthModule>
    {
        //-----------------------------------------------------------------------

        public SetHpActionNode() {}

        //-----------------------------------------------------------------------

        public override AbstractBehaviourNode Clone()
        {
            return new SetHpActionNode();
        }

        //-----------------------------------------------------------------------

        public override void Start()
        {
            Agent agent = currentAgent;
            if (HasData<Agent>(GetParametersSymbol(0)))
            {
                agent = AccessData<Agent>(GetParametersSymbol(0));
            }

            HealthModule healthModule = null;
            GetModuleFromAgent(agent, out healthModule);
            // The value is passed straight to SetHealth. Any limit against max health is left to
            // HealthModule.
            healthModule.SetHealth(AccessData<float>(GetParametersSymbol(1)));
        }

        //-----------------------------------------------------------------------

        public override void Step()
        {
        }

        //-----------------------------------------------------------------------

        public override bool Complete()
        {
            return true;
        }
    }
}
