/*
 * Copies the current agent's TargetModule target into output 0 once, in Start. Complete returns
 * true.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;

namespace CyneTor.AI.BehaviourNode
{
    public class GetTargetActionNode : AbstractGenericActionNode<TargetModule, BlackboardModule>
    {
        //-----------------------------------------------------------------------

        public GetTargetActionNode() {}

        //-----------------------------------------------------------------------

        public override AbstractBehaviourNode Clone()
        {
            return new GetTargetActionNode();
        }

        //-----------------------------------------------------------------------

        public override void Start()
        {
            TargetModule targetModule = null;
            GetModuleFromAgent(currentAgent, out targetModule);

            // This is a snapshot taken at Start. A change of target while the node runs leaves the
            // output unchanged.
            UpdateData(GetOutputSymbol(0), targetModule.targetAgent);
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
