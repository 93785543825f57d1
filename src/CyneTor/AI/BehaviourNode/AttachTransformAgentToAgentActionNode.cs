/*
 * Parents the transform of the agent in parameter 0 under the transform of the agent in parameter
 * 1 and completes at once. Unity's single-argument SetParent keeps the child's world position.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;


namespace CyneTor.AI.BehaviourNode {
    public class AttachTransformAgentToAgentActionNode : ActionBehaviourNode {
        public AttachTransformAgentToAgentActionNode() : base() {
        }

        public override AbstractBehaviourNode Clone() {
            return new AttachTransformAgentToAgentActionNode();
        }

        public override void Start() {
        }

        public override void Step() {
        }

        public override bool Complete() {
            Agent source = AccessData<Agent>(GetParametersSymbol(0));
            Agent target = AccessData<Agent>(GetParametersSymbol(1));

            source.actor.transform.SetParent(target.actor.transform);

            return true;
        }
    }
}
