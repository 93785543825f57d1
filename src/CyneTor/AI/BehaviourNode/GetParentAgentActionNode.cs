/*
 * Behaviour-tree action that reads the parent agent from a target's FamilyModule and stores it
 * under the first output symbol; all work happens in Complete, as Start and Step do nothing.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;

namespace CyneTor.AI.BehaviourNode
{
    public class GetParentAgentActionNode : AbstractGenericActionNode<FamilyModule>
    {
        public GetParentAgentActionNode() : base() 
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new GetParentAgentActionNode();
        }

        public override void Start()
        {
        }

        public override void Step()
        {
        }

        public override bool Complete()
        {
            Agent target = null;
            if (ParametersExist(0))
            {
                target = AccessData<Agent>(GetParametersSymbol(0));
            }
            // Falls back to the running agent when no first parameter exists or its symbol
            // resolves to null.
            if ( target == null)
            {
                target = currentAgent;
            }

            FamilyModule familyModule;
            GetModuleFromAgent(target, out familyModule);
            if (familyModule != null && familyModule.parent != null)
            {
                UpdateData(GetOutputSymbol(0), familyModule.parent);
                return true;
            }
            // A missing module or parent marks the node failed and leaves the output symbol
            // untouched.
            Fail();
            return false;
        }
    }
}
