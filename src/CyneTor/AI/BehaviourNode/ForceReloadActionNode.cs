/*
 * On Complete, force-reloads the weapon of one agent, or of every agent in a set, taken from
 * parameter 0. Each next magazine is marked critical only when parameter 1 is true, the agent's
 * StatModule rolls a critical, and the weapon's critical cooldown is at or below zero. Start and
 * Step do nothing, and Complete always returns true.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.Helper;
using System.Collections.Generic;

namespace CyneTor.AI.BehaviourNode
{
    public class ForceReloadActionNode : AbstractGenericActionNode<WeaponModule, StatModule>
    {
        public ForceReloadActionNode() {}

        public override AbstractBehaviourNode Clone()
        {
            return new ForceReloadActionNode();
        }

        public override void Start()
        {
        }

        //-----------------------------------------------------------------------

        public override void Step()
        {
        }

        //-----------------------------------------------------------------------

        public override bool Complete()
        {
            List<Agent> agents = new List<Agent>();
            WeaponModule weaponModule;
            int agentsCount;

            // A single Agent is checked first. If parameter 0 holds neither an Agent nor an
            // AgentSet, the list stays empty and nothing is reloaded.
            if (HasData<Agent>(GetParametersSymbol(0)))
            {
                agents.Add(AccessData<Agent>(GetParametersSymbol(0)));
            }
            else if (HasData<AgentSet>(GetParametersSymbol(0)))
            {
                agents.AddRange(AccessData<AgentSet>(GetParametersSymbol(0)).agents);
            }

            agentsCount = agents.Count;

            for (int i = 0; i < agentsCount; i++)
            {
                GetModuleFromAgent(agents[i], out weaponModule);

                StatModule statModule;
                GetModuleFromAgent(agents[i], out statModule);

                // Read inside the loop, but the value is the same for every agent.
                bool parameterCritique = AccessData<bool>(GetParametersSymbol(1));

                // Because of the && order, RollCritical is called only when parameter 1 is true.
                // The cooldown is checked only after a successful roll. The flag is set before
                // ForceReload is called.
                weaponModule.isNextMagazineCritical = parameterCritique && statModule.RollCritical() && weaponModule.criticalCooldownLeft <= 0;
                weaponModule.ForceReload();
            }
            
            return true;
        }
    }
}
