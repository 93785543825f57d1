/*
 * Writes an agent's health to output 0 on Complete, either raw or as a fraction of max health. The
 * agent is parameter 0 when it exists and holds an Agent, otherwise the current agent. Fraction
 * mode is used only when parameter 1 exists and holds true; in every other case, raw health is
 * written.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.SymbolEnum;
using CyneTor.AiModule;

namespace CyneTor.AI.BehaviourNode
{
    public class GetAgentHealthActionNode : AbstractGenericActionNode<HealthModule>
    {

        //-----------------------------------------------------------------------

        public GetAgentHealthActionNode() {}

        //-----------------------------------------------------------------------

        public override AbstractBehaviourNode Clone()
        {
            return new GetAgentHealthActionNode();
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
            Agent agent = (ParametersExist(0) && HasData<Agent>(GetParametersSymbol(0))) ? AccessData<Agent>(GetParametersSymbol(0)) :
                currentAgent;

            HealthModule healthModule;
            GetModuleFromAgent(agent, out healthModule);

            bool percentage = ParametersExist(1) && HasData<bool>(GetParametersSymbol(1)) ?
                AccessData<bool>(GetParametersSymbol(1)) : false;

            // Percentage mode writes health divided by maxHealth, a ratio rather than a value out
            // of 100.
            UpdateData(GetOutputSymbol(0), percentage ? healthModule.health / healthModule.maxHealth : healthModule.health);

            return true;
        }
    }
}
