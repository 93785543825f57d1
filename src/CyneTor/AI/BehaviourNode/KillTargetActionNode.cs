/*
 * Kills, in Start, one agent or every agent of a set taken from parameter 0. Each agent takes true
 * damage equal to its own max health, credited to the current agent's id and team name. Step does
 * nothing, and Complete returns true.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.Enum;
using CyneTor.AiModule;

namespace CyneTor.AI.BehaviourNode
{
    public class KillTargetActionNode : AbstractGenericActionNode<HealthModule>
    {
        public KillTargetActionNode() {}

        public override AbstractBehaviourNode Clone()
        {
            return new KillTargetActionNode();
        }

        //-----------------------------------------------------------------------

        public override void Start()
        {
            AgentSet agentSet = null;
            Agent agent = null;
            if (HasData<AgentSet>(GetParametersSymbol(0)))
            {
                agentSet = AccessData<AgentSet>(GetParametersSymbol(0));
            }
            else
            {
                // When parameter 0 holds no AgentSet, it is read as a single Agent.
                agent = AccessData<Agent>(GetParametersSymbol(0));
            }
            if (agentSet != null)
            {
                int agentCount = agentSet.Count;
                for (int i = 0; i < agentCount; i++)
                {
                    KillAgent(agentSet[i]);
                }
            }
            else
            {
                KillAgent(agent);
            }
        }

        private void KillAgent(Agent agent)
        {
            // On va récupérer le HealthModule associé
            HealthModule healthModule;
            GetModuleFromAgent(agent, out healthModule);

            // Example: an agent at 40 of 100 health receives a delta of -100, so current health
            // never needs to be read.
            healthModule.DeltaHealth(-healthModule.maxHealth, DamageTypeEnum.TRUE_DAMAGE, currentAgent.id, currentAgent.team.name);
        }


        //-----------------------------------------------------------------------

        public override void Step()
        {
        }

        //-----------------------------------------------------------------------

        public override bool Complete()
        {
            return true;
        }
    }

}
