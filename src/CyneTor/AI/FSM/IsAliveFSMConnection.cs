/*
 * Evaluate returns 1 when the agent from parameter symbol 0 is non-null, still in the running
 * agent's environment and alive according to its HealthModule, and 0 otherwise. It replaces the
 * inherited IsDeadFSMConnection test rather than inverting its result.
 */
using Fentanor.AI.Core.Msa.Module.FSM;
using CyneTor.AiModule;
using UnityEngine;

namespace CyneTor.AI.FSM
{
    public class IsAliveFSMConnection : IsDeadFSMConnection
    {

        public IsAliveFSMConnection() : base() { }

        public override AbstractFSMConnection Clone()
        {
            return new IsAliveFSMConnection();
        }

        public override float Evaluate()
        {
            Fentanor.AI.Core.Msa.Agent target = AccessData<Fentanor.AI.Core.Msa.Agent>(GetParametersSymbol(0));

            if (target != null && currentAgent.environment.HasAgent(target) && target.GetModule<HealthModule>().isAlive)
                return 1;
            return 0;
        }
    }
}
