/*
 * After an agent is created, gives it an ability FX module backed by the environment's
 * SF_FxService and a family module. It also adds a target module, a stat module and team
 * membership when the inspector flag or the code-set fields ask for them.
 */
using Fentanor.AI.Controller;
using Fentanor.AI.Core.Msa;
using CyneTor.AiModule;
using CyneTor.Service;
using CyneTor.Type;
using UnityEngine;

namespace CyneTor.AI.PostInitController
{
    public class DeployedAgentPostAgentCreationController : PostAgentCreationController
    {
        [SerializeField]
        private bool _hasTargetModule;

        [HideInInspector]
        public Team team;

        [HideInInspector]
        public Agent parent;

        [HideInInspector]
        public StatModule statModule;

        public override void PostInitialization(Agent agent)
        {
            agent.AddModule(new AbilityFxModule(EnvironmentExtension.GetService<SF_FxService>(agent.environment)));

            FamilyModule familyModule = new FamilyModule();

            // The family module is added even when there is no parent; its parent is then left at
            // its default.
            if (parent != null)
            {
                familyModule.parent = parent;
            }

            agent.AddModule(familyModule);

            if (_hasTargetModule)
            {
                agent.AddModule(new TargetModule());
            }

            if (statModule != null)
            {
                // A new StatModule is constructed from the assigned module rather than the
                // assigned instance being added itself.
                agent.AddModule(new StatModule(statModule));
            }

            if (team != null)
            {
                team.Add(agent);
            }
        }
    }
}
