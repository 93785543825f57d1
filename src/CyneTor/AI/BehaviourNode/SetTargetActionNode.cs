/*
 * Sets the target of a TargetModule in Start, then completes at once with no per-step work.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using UnityEngine;

namespace CyneTor.AI.BehaviourNode
{
    public class SetTargetActionNode : AbstractGenericActionNode<TargetModule>
    {
        public SetTargetActionNode()
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new SetTargetActionNode();
        }
        
        public override void Start()
        {
            var ownerAgent = currentAgent;
            // Parameter 0 optionally names whose TargetModule is changed; when it holds no Agent,
            // the current agent's own module is used.
            if (HasData<Agent>(GetParametersSymbol(0)))
            {
                ownerAgent = AccessData<Agent>(GetParametersSymbol(0));
            }
            GetModuleFromAgent(ownerAgent, out TargetModule targetModule);
            // A null target is only logged as a warning; it is still passed to SetTargetAgent.
            if (AccessData<Agent>(GetParametersSymbol(1)) == null)
            {
                Debug.LogWarning("Set a null target on " + currentAgent.actor.gameObject.name + "(" + currentAgent.id + ")");
            }
            targetModule.SetTargetAgent(AccessData<Agent>(GetParametersSymbol(1)));
        }

        public override void Step()
        {
        }

        public override bool Complete()
        {
            return true;
        }
    }
}
