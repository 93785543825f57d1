/*
 * Checks that the current agent is presently using a given smart object, and calls Fail otherwise.
 * Start caches the agent's SmartObjectModule by agent id. All of the checking happens in Complete,
 * which looks up that cache, so Start must run first.
 */
namespace Fentanor.AI.BT.Action{
    using UnityEngine;
    using System.Collections.Generic;
    using Fentanor.AI.Core.Msa;
    using Fentanor.AI.Core.Msa.Module;

    public class HasSmartObjectBehaviourNode : ActionBehaviourNode {
        private Dictionary<uint, SmartObjectModule> _agentIdToSmartModule = new Dictionary<uint, SmartObjectModule>();
        public override AbstractBehaviourNode Clone(){
            return new HasSmartObjectBehaviourNode();
        }
        public override void Start(){
            if(!_agentIdToSmartModule.ContainsKey(currentAgent.id)) _agentIdToSmartModule[currentAgent.id] = currentAgent.GetModule<SmartObjectModule>();
        }
        public override void Step(){
            
        }

        public override bool Complete(){
            if(HasData<SmartObject>(GetParametersSymbol(0))){
                SmartObject smart = AccessData<SmartObject>(GetParametersSymbol(0));
                // For a SmartObject, the module's current object on that object's layer must be
                // this very instance.
                if(smart == null || _agentIdToSmartModule[currentAgent.id].GetCurrentSmartObject(smart.layer) != smart) Fail();
            }
            else if(HasData<string>(GetParametersSymbol(0))){
                // For a string, any current object found for it passes. If parameter 0 holds
                // neither type, the node fails.
                SmartObject smart = _agentIdToSmartModule[currentAgent.id].GetCurrentSmartObject(AccessData<string>(GetParametersSymbol(0)));
                if(smart == null) Fail();
            }
            else Fail();
            return true;
        }
    }

}
