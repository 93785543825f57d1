/*
 * Passes the bool in parameter 0 to the running agent's MoveAnimationModule.SetUpdate when the
 * node starts, then completes in that same tick.
 */
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AI.BehaviourNode;
using CyneTor.AiModule;


namespace CyneTor.AiScripts.BehaviourNode {
    public class SetCoverToCoverActionNode : AbstractGenericActionNode<MoveAnimationModule> {
		
		public SetCoverToCoverActionNode() : base() {}
    	public override AbstractBehaviourNode Clone() { return new SetCoverToCoverActionNode(); }
    	
        public override void Start() {
            MoveAnimationModule animationModule;
            GetModuleFromAgent(currentAgent, out animationModule);
            animationModule.SetUpdate(AccessData<bool>(GetParametersSymbol(0)));
        }

        public override void Step() {}

        public override bool Complete() {
            return true;
        }
    }
}
