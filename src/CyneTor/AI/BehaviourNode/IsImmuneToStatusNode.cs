/*
 * A condition node that fails unless the agent in parameter 0 is immune, according to its
 * StatModule, to the status in parameter 1. Unlike the alive and dead checks, it returns false
 * together with calling Fail.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.SymbolEnum;
using CyneTor.Enum;
using CyneTor.AiModule;

namespace CyneTor.AI.BehaviourNode
{
    public class IsImmuneToStatusNode : AbstractGenericActionNode<StatModule>
    {
        //-----------------------------------------------------------------------

        public IsImmuneToStatusNode() {}

        //-----------------------------------------------------------------------

        public override AbstractBehaviourNode Clone()
        {
            return new IsImmuneToStatusNode();
        }

        //-----------------------------------------------------------------------

        public override void Start()
        {
        }

        //-----------------------------------------------------------------------

        public override void Step()
        {
        }

        /// <summary>
        /// Overridden with an empty body, so termination does nothing for this node.
        /// </summary>
        public override void Terminate()
        {
        }

        //-----------------------------------------------------------------------

        public override bool Complete()
        {
            Agent agent = AccessData<Agent>(GetParametersSymbol(0));
            StatModule statModule;
            GetModuleFromAgent(agent, out statModule);

            // Parameter 1 must hold a StatusSymbolEnum. Any other AbstractEnumSymbol makes the as
            // cast null, and reading CurrentEnum on it then throws.
            StatusEnum status = (AccessData<AbstractEnumSymbol>(GetParametersSymbol(1)) as StatusSymbolEnum).CurrentEnum;

            if (!statModule.IsImmuneToStatus(status))
            {
                Fail();
                return false;
            }
            return true;
        }
    }
}
