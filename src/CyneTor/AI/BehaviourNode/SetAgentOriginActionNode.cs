/*
 * Moves the agent in parameter 0 and resets its body origin, all in Start. The destination is the
 * position of the agent in parameter 1, or the Vector3 in parameter 1 when it holds no Agent.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using UnityEngine;


namespace CyneTor.AI.BehaviourNode {
    public class SetAgentOriginActionNode : AbstractGenericActionNode<BodyModule> {
        public SetAgentOriginActionNode() : base() { }

        public override AbstractBehaviourNode Clone() { return new SetAgentOriginActionNode(); }

        public override void Start() {
            Agent target = AccessData<Agent>(GetParametersSymbol(0));
            Agent origin = HasData<Agent>(GetParametersSymbol(1)) ? AccessData<Agent>(GetParametersSymbol(1)) : null;
            Vector3 newPosition = origin != null ? origin.actor.position : AccessData<Vector3>(GetParametersSymbol(1));

            BodyModule bodyModule;
            GetModuleFromAgent(target, out bodyModule);
            // The actor is moved before SetOriginFromActor, so the origin is set after the new
            // position is in place.
            target.actor.position = newPosition;
            bodyModule.SetOriginFromActor();
        }

        public override void Step() { }

        public override bool Complete() {
            return true;
        }
    }
}
