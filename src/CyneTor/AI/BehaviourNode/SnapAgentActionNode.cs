/*
 * Teleports the agent in parameter 0 to the horizontal position taken from parameter 1, a Vector3
 * or a SmartObject. It keeps the agent's current height and completes in one tick.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AI.BehaviourNode;
using UnityEngine;


namespace CyneTor.AI.BehaviourNode {
    public class SnapAgentActionNode : AbstractGenericActionNode<LocomotionModule> {
		
        public SnapAgentActionNode() : base() {}
    	public override AbstractBehaviourNode Clone() { return new SnapAgentActionNode(); }
        
        public override bool Complete() {
            LocomotionModule locoModule;
            GetModuleFromAgent(AccessData<Agent>(GetParametersSymbol(0)), out locoModule);
            if(locoModule.owner.id == 4){
                Debug.Log("Snap To Action Node " + Time.frameCount);
            }
            Vector3 posData;
            if (HasData<Vector3>(GetParametersSymbol(1))) {
                posData = AccessData<Vector3>(GetParametersSymbol(1));
            }
            else if (HasData<SmartObject>(GetParametersSymbol(1))) {
                posData = AccessData<SmartObject>(GetParametersSymbol(1)).position;
            }
            else {
                // When parameter 1 holds neither type, the node fails. True is still returned, so
                // Complete ends here.
                Fail();
                return true;
            }
            posData.y = locoModule.actor.transform.position.y;
            locoModule.actor.position = posData;
            // Both the actor position and the transform are set, so the two agree immediately.
            locoModule.actor.transform.position = posData;
            return true;
        }

        public override void Start() {}

        public override void Step() {}
    }
}
