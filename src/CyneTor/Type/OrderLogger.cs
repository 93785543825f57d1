/*
 * Logs two order events: an agent becoming the main agent, and a change of an order's state.
 */
using Fentanor.AI.Core.Msa;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.Helper;
using AiModuleOrderModule = CyneTor.AiModule.OrderModule;

namespace CyneTor.Type
{
    public class OrderLogger : AbstractLogger<AiModuleOrderModule>
    {
        public OrderLogger() : base()
        {
        }

        public override int[] masks
        {
            get { return new int[] { 512, 4096 }; }
        }

        public override bool isMandatory
        {
            // Unlike the ability, buff, health, soldier config and status loggers, this one is
            // optional.
            get { return false; }
        }

        protected override void BindT1Signals(AiModuleOrderModule module)
        {
            module.mainAgentChanged.Bind(OnMainAgentChanged);
            module.orderStateChanged.Bind(OnOrderStateChange);
        }

        protected override void UnbindT1Signals(AiModuleOrderModule module)
        {
            module.mainAgentChanged.Unbind(OnMainAgentChanged);
            module.orderStateChanged.Unbind(OnOrderStateChange);
        }

        private void OnMainAgentChanged(Agent agent)
        {
            // deselected as main
            if(agent == null)
            {
                return;
            }

            // selected as main
            int teamMask = agent.team.name == TeamHelper.BLUE ? 1 : 2;
            // The team bit comes from the new main agent: {512, 1} for blue and {512, 2}
            // otherwise.
            int[] classifiers = { 512, teamMask };
            AddLog(new OrderMainAgentChangedLog(classifiers, agent.id));
        }

        private void OnOrderStateChange(OrderConfig config, OrderStateEnum state)
        {
            // State changes carry only the category, with no team bit, and a source id of 0; the
            // order config and the new state travel in the log.
            int[] classifiers = { 4096 };
            AddLog(new OrderStateChangedLog(classifiers, 0, config, state));
        }
    }
}
