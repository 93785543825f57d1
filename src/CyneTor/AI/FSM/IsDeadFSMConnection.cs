/*
 * Evaluate returns 1 when the agent from parameter symbol 0 is null, no longer in the running
 * agent's environment, or not alive according to its HealthModule, and 0 otherwise.
 */
using CyneTor.AiModule;
using UnityEngine;
using Fentanor.AI.Core.Msa.Module.FSM;

namespace CyneTor.AI.FSM
{
    public class IsDeadFSMConnection : Fentanor.AI.Core.Msa.Module.FSM.AbstractFSMConnection
    {
        public IsDeadFSMConnection() : base() 
        {
        }

        public override AbstractFSMConnection Clone()
        {
            return new IsDeadFSMConnection();
        }

        public override float Evaluate()
        {
            Fentanor.AI.Core.Msa.Agent target = AccessData<Fentanor.AI.Core.Msa.Agent>(GetParametersSymbol(0));
            
            // The null and environment checks come first, so the HealthModule is read only for an
            // agent that exists and is still present.
            if (target == null || !currentAgent.environment.HasAgent(target))
                return 1;

            if(!target.GetModule<HealthModule>().isAlive)
            return 1;

            return 0;
        }
    }
}
