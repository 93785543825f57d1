/*
 * Checks whether an agent carries a tag. Step calls Fail unless the Agent in parameter 0 has the
 * string tag in parameter 1, and Complete always returns true. The parameter order here is the
 * reverse of the add and remove tag nodes.
 */
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa;
using Tag = Fentanor.AI.Core.Msa.Module.Tag;

namespace Fentanor.AI.BT.Action
{
    /// <summary>
    /// Node Action: CheckAgentHasTag
    /// 
    /// <para>
    /// Parameters:
    ///			0: Agent Targeted      (Agent)
    ///			1: Tag                 (string)
    /// </para>
    /// </summary>
    public class CheckAgentHasTagActionNode : ActionBehaviourNode
    {
        public override AbstractBehaviourNode Clone()
        {
            return new CheckAgentHasTagActionNode();
        }

        public override void Start()
        {
        }

        public override void Step()
        {
            if (base.AccessData<Agent>(GetParametersSymbol(0)).GetModule<Tag.ArchetypeModule>().HasTag(base.AccessData<string>(GetParametersSymbol(1)))) return;
            base.Fail();
        }

        public override bool Complete()
        {
            return true;
        }
    }
}
