/*
 * Makes the current agent use the smart object in parameter 0 while the node runs, and cease using
 * it when the tree is interrupted or terminated. Start binds the node to those two events and
 * caches the agent's SmartObjectModule by agent id. Step, Interrupt and Terminate all look the
 * module up, so Start must run first. The bool in parameter 1 tells whether parameter 2 holds a
 * string to pass to Use; otherwise null is passed.
 */
namespace Fentanor.AI.BT.Action{
    using UnityEngine;
    using System;
    using System.Collections.Generic;
    using Fentanor.AI.Core.Msa;
    using Fentanor.AI.Core.Msa.Module;

    public class UseSmartObjectBehaviourNode : ActionBehaviourNode {
        private Dictionary<uint, SmartObjectModule> _agentIdToSmartModule = new Dictionary<uint, SmartObjectModule>();
        public override AbstractBehaviourNode Clone(){
            return new UseSmartObjectBehaviourNode();
        }
        public override void Start(){
            BindTreeInteruption(currentAgent);
            BindTreeTerminate(currentAgent);
            if(!_agentIdToSmartModule.ContainsKey(currentAgent.id)) _agentIdToSmartModule[currentAgent.id] = currentAgent.GetModule<SmartObjectModule>();
        }
        public override void Step(){
            bool layerExist = AccessData<bool>(GetParametersSymbol(1));
            SmartObject smartObject = AccessData<SmartObject>(GetParametersSymbol(0));
            // When parameter 0 holds null, Step does nothing.
            if(smartObject != null) _agentIdToSmartModule[currentAgent.id].Use(AccessData<SmartObject>(GetParametersSymbol(0)),layerExist? AccessData<string>(GetParametersSymbol(2)) : null);
        }
        public override bool Complete(){
            return true;
        }
        public override void Interrupt(){
            // Cease receives whatever parameter 0 holds at this moment, so for the object to be
            // released it must still be the one given to Use.
            _agentIdToSmartModule[currentAgent.id].Cease(AccessData<SmartObject>(GetParametersSymbol(0)));
        }
        public override void Terminate(){
            _agentIdToSmartModule[currentAgent.id].Cease(AccessData<SmartObject>(GetParametersSymbol(0)));
        }
    }

}
