/*
 * Sets the sprint wish on the running agent's strafing module from the bool in parameter 0 when
 * the node completes, which happens in the tick the node is reached.
 */
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AI.BehaviourNode;
using CyneTor.AiModule;


namespace CyneTor.AiScripts.BehaviourNode {
    public class SetSprintActionNode : AbstractGenericActionNode<StrafingModule> {
		
		public SetSprintActionNode() : base() {}
    	public override AbstractBehaviourNode Clone() { return new SetSprintActionNode(); }
    	
        public override void Start() {}

        public override void Step() {}

        public override bool Complete() {
            StrafingModule strafingModule;
            GetModuleFromAgent(currentAgent, out strafingModule);
            
            strafingModule.SetWantSprint(AccessData<bool>(GetParametersSymbol(0)));
            return true;
        }
    }
}
