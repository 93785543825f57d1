/*
 * Sets the target speed of the running agent's locomotion engine from the first float parameter.
 * It also serves as the base for the other engine setters, which share its per-agent cache of
 * locomotion modules.
 */
using System;
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.AI.Navmesh;
using Fentanor.Collection;
using Fentanor.Type;

namespace Fentanor.AI.FSM.Action.Locomotion.Engine
{
    public class SetTargetSpeedFSMAction : AbstractFSMAction
    {
        /// <summary>
        /// Keyed by agent id so one action instance holds a module for each agent it runs for;
        /// Evaluate indexes it without a check.
        /// </summary>
        protected Dictionary<uint, LocomotionModule> _agentIdToLocomotion = new Dictionary<uint, LocomotionModule>();

        #region implemented abstract members of AbstractFSMAction

        public override AbstractFSMAction Clone()
        {
            return new SetTargetSpeedFSMAction();
        }

		public override void Initialize()
		{
			// The module is looked up only on an agent's first Initialize; a null result from
			// GetModule is stored as it is.
			if(!_agentIdToLocomotion.ContainsKey(currentAgent.id)) _agentIdToLocomotion[currentAgent.id] = currentAgent.GetModule<LocomotionModule>();
		}

        public override void Evaluate()
        {
            _agentIdToLocomotion[currentAgent.id].engine.targetSpeed = AccessData<float>(GetParametersSymbol(0));
        }
        #endregion
    }

}
