/*
 * Gives each created agent an order module and an ability FX module backed by the environment's
 * SF_FxService.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Controller;
using CyneTor.AiModule;
using CyneTor.Type;
using CyneTor.Service;

namespace CyneTor.AiScripts.PostInitController
{
    public class OrderSupervisorPostAgentCreationController
        : PostAgentCreationController
    {
        public override void PostInitialization(Agent agent)
        {
            agent.AddModule(new OrderModule());
            agent.AddModule(new AbilityFxModule(EnvironmentExtension.GetService<SF_FxService>(agent.environment)));
        }
    }
}
