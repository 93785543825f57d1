/*
 * Sets the maximum speed of the running agent's locomotion engine from the first float parameter.
 * It reads the locomotion module from the base class's per-agent cache, which Initialize fills.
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
    public class SetMaxSpeedFSMAction : SetTargetSpeedFSMAction
    {
        public override AbstractFSMAction Clone()
        {
            return new SetMaxSpeedFSMAction();
        }

        public override void Evaluate()
        {
            _agentIdToLocomotion[currentAgent.id].engine.maxSpeed = AccessData<float>(GetParametersSymbol(0));
        }       
    }

}
