/*
 * Animation actions for the FSM. Each class reads an animator parameter name from parameter 0 and,
 * for the setters, a value from parameter 1, then passes them to the current agent's
 * AnimationModule. The base class caches that module per agent id in Initialize, so one action
 * instance can serve several agents. For that reason Evaluate must run only after Initialize has
 * run for the same agent. Subclasses override Evaluate and sometimes Interupt, and every Clone
 * returns a new instance with an empty cache.
 */
using UnityEngine;
using System.Collections.Generic;

using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.AI.Core.Msa.Module;

namespace Fentanor.AI.FSM.Action.Animation {

    public class SetBooleanTriggerFSMAction : AbstractFSMAction {

        /// <summary>
        /// Keyed by agent id. Initialize fills it once per agent, every Evaluate reads it, and
        /// subclasses reach it through protected access.
        /// </summary>
        protected Dictionary<uint, AnimationModule> _agentIdToAnimationModule = new Dictionary<uint, AnimationModule>();
        
        public override AbstractFSMAction Clone() {
            return new SetBooleanTriggerFSMAction();
        }

        public override void Initialize() {
            if(!_agentIdToAnimationModule.ContainsKey(currentAgent.id)) 
                _agentIdToAnimationModule[currentAgent.id] = currentAgent.GetModule<AnimationModule>();
        }

        /// <summary>
        /// Reads the cached module through the dictionary indexer, so an agent that never went
        /// through Initialize raises KeyNotFoundException here.
        /// </summary>
        public override void Evaluate() {
            _agentIdToAnimationModule[currentAgent.id].SetBool(AccessData<string>(GetParametersSymbol(0)), AccessData<bool>(GetParametersSymbol(1)));
        }

        /// <summary>
        /// Reverts by writing the opposite of parameter 1, so a true value becomes false. The
        /// ContainsKey check makes this a no-op for an agent that was never initialized.
        /// </summary>
        public override void Interupt() {
            if(_agentIdToAnimationModule.ContainsKey(currentAgent.id)) _agentIdToAnimationModule[currentAgent.id].SetBool(AccessData<string>(GetParametersSymbol(0)), !AccessData<bool>(GetParametersSymbol(1)));
        }
    }

    public class TriggerFSMAction : SetBooleanTriggerFSMAction {

        public override AbstractFSMAction Clone() {
            return new TriggerFSMAction();
        }

        public override void Evaluate() {
            _agentIdToAnimationModule[currentAgent.id].Trigger(AccessData<string>(GetParametersSymbol(0)));
        }

        /// <summary>
        /// A trigger has nothing to revert, so the inherited negating Interupt is replaced by an
        /// empty one.
        /// </summary>
        public override void Interupt() {}
    }

    public class SetFloatTriggerFSMAction : SetBooleanTriggerFSMAction {

        public override AbstractFSMAction Clone() {
            return new SetFloatTriggerFSMAction();
        }

        public override void Evaluate() {
            _agentIdToAnimationModule[currentAgent.id].SetFloat(AccessData<string>(GetParametersSymbol(0)), AccessData<float>(GetParametersSymbol(1)));
        }
    }

    public class SetIntTriggerFSMAction : SetBooleanTriggerFSMAction {

        public override AbstractFSMAction Clone() {
            return new SetIntTriggerFSMAction();
        }

        public override void Evaluate() {
            _agentIdToAnimationModule[currentAgent.id].SetInteger(AccessData<string>(GetParametersSymbol(0)), AccessData<int>(GetParametersSymbol(1)));
        }
    }

    public class LockTriggerFSMAction : SetBooleanTriggerFSMAction {

        public override AbstractFSMAction Clone() {
            return new LockTriggerFSMAction();
        }

        public override void Evaluate() {
            _agentIdToAnimationModule[currentAgent.id].LockTrigger(AccessData<string>(GetParametersSymbol(0)));
        }

        /// <summary>
        /// Undoes the lock that Evaluate placed on the same parameter name, and only for agents
        /// with a cached module.
        /// </summary>
        public override void Interupt() {
            if(_agentIdToAnimationModule.ContainsKey(currentAgent.id)) _agentIdToAnimationModule[currentAgent.id].UnlockTrigger(AccessData<string>(GetParametersSymbol(0)));
        }
    }
    
    public class UnlockTriggerFSMAction : SetBooleanTriggerFSMAction {

        public override AbstractFSMAction Clone() {
            return new UnlockTriggerFSMAction();
        }

        public override void Evaluate() {
            _agentIdToAnimationModule[currentAgent.id].UnlockTrigger(AccessData<string>(GetParametersSymbol(0)));
        }
    }

}
