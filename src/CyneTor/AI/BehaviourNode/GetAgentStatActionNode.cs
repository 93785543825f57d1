/*
 * Reads one stat of an agent in Start and writes it to output 0. Step does nothing, and Complete
 * returns true. The stat index comes from the StatSymbolEnum in parameter 0. The agent is
 * parameter 1 if it holds an Agent, otherwise the current agent.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.SymbolEnum;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;

namespace CyneTor.AI.BehaviourNode
{
    public class GetAgentStatActionNode : AbstractGenericActionNode<StatModule>
    {
        //-----------------------------------------------------------------------

        public GetAgentStatActionNode() {}

        //-----------------------------------------------------------------------

        public override AbstractBehaviourNode Clone()
        {
            return new GetAgentStatActionNode();
        }

        //-----------------------------------------------------------------------

        public override void Start()
        {
            // The as cast yields null if parameter 0 holds a different AbstractEnumSymbol type.
            // Reading CurrentIndexEnum on that null throws a NullReferenceException.
            int statIndex = (AccessData<AbstractEnumSymbol>(GetParametersSymbol(0)) as StatSymbolEnum).CurrentIndexEnum;
            Agent agent = (ParametersExist(1) && HasData<Agent>(GetParametersSymbol(1))) ? AccessData<Agent>(GetParametersSymbol(1)) :
                currentAgent;

            StatModule statModule;
            GetModuleFromAgent(agent, out statModule);

            // The value is read once, at Start. Changes to the stat while the node runs do not
            // reach the output.
            UpdateData(GetOutputSymbol(0), statModule.stat.stats[statIndex]);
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
