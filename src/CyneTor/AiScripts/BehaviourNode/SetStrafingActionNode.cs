/*
 * Sets the strafing wish on the running agent's strafing module from the bool in parameter 0 and
 * completes at once.
 */
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.AI.BehaviourNode;
using CyneTor.AiModule;
using CyneTor.Helper;


namespace CyneTor.AiScripts.BehaviourNode {
    public class SetStrafingActionNode : AbstractGenericActionNode<StrafingModule> {
		
		public SetStrafingActionNode() : base() {}
    	public override AbstractBehaviourNode Clone() { return new SetStrafingActionNode(); }
    	
        public override void Start() {}

        public override void Step() {}

        public override bool Complete() {
            // Agents whose archetype carries the PLACEMENT tag are left unchanged, and the node
            // still succeeds.
            if (currentAgent.GetModule<ArchetypeModule>().HasTag(TagHelper.PLACEMENT)) {
                return true;
            }
            StrafingModule strafingModule;
            GetModuleFromAgent(currentAgent, out strafingModule);
            
            strafingModule.SetWantStraf(AccessData<bool>(GetParametersSymbol(0)));
            return true;
        }
    }
}
