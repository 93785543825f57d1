/*
 * Makes the current agent stop using a smart object, given in parameter 0 either by name or as the
 * object itself. Start caches the agent's SmartObjectModule by agent id and Step looks it up, so
 * Start must have run for the same agent before Step.
 */
namespace Fentanor.AI.BT.Action{
    using UnityEngine;
    using System.Collections.Generic;
    using Fentanor.AI.Core.Msa;
    using Fentanor.AI.Core.Msa.Module;

    public class CeaseSmartObjectBehaviourNode : ActionBehaviourNode {
        private Dictionary<uint, SmartObjectModule> _agentIdToSmartModule = new Dictionary<uint, SmartObjectModule>();
        public override AbstractBehaviourNode Clone(){
            return new CeaseSmartObjectBehaviourNode();
        }
        public override void Start(){
            if(!_agentIdToSmartModule.ContainsKey(currentAgent.id)) _agentIdToSmartModule[currentAgent.id] = currentAgent.GetModule<SmartObjectModule>();
        }
        public override void Step(){
            // The string form is tested first. If parameter 0 holds neither a string nor a
            // SmartObject, Step does nothing.
            if(HasData<string>(GetParametersSymbol(0))) _agentIdToSmartModule[currentAgent.id].Cease(AccessData<string>(GetParametersSymbol(0)));
            else if(HasData<SmartObject>(GetParametersSymbol(0))){
                SmartObject smartObject = AccessData<SmartObject>(GetParametersSymbol(0));
                if(smartObject != null) _agentIdToSmartModule[currentAgent.id].Cease(smartObject);
            }
        }
        public override bool Complete(){
            return true;
        }
    }

}
