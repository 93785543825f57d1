/*
 * Sets three factors on the running agent's locomotion engine from float parameters, in order:
 * acceleration, deceleration and stop. It uses the base class's locomotion module cache, so
 * Initialize must already have run for this agent id.
 */
using System;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.AI.Navmesh;
using Fentanor.Collection;
using Fentanor.Type;

namespace Fentanor.AI.FSM.Action.Locomotion.Engine
{
    public class SetSpeedScaleFSMAction : SetTargetSpeedFSMAction
    {
        public override AbstractFSMAction Clone()
        {
            return new SetSpeedScaleFSMAction();
        }

        public override void Evaluate()
        {
            _agentIdToLocomotion[currentAgent.id].engine.accelerationFactor = AccessData<float>(GetParametersSymbol(0));
            _agentIdToLocomotion[currentAgent.id].engine.deccelerationFactor = AccessData<float>(GetParametersSymbol(1));
            _agentIdToLocomotion[currentAgent.id].engine.stopFactor = AccessData<float>(GetParametersSymbol(2));
        }       
    }
}
