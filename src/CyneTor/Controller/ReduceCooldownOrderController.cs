/*
 * On an agent event, updates the orders model's cooldown boost, but only when the event's target
 * agent belongs to the team named Blue.
 */
namespace CyneTor.Controller
{
    using Model;
    using Valmetec.Controller;
    using Event;
    using Type;

    public class ReduceCooldownOrderController : AbstractController
    {
        private OrdersModel _ordersModel;
        private PlayerModel _playerModel;

        public ReduceCooldownOrderController() : base()
        {
        }

        public override void CreationComplete()
        {
            _ordersModel = GetModel<OrdersModel>();
            _playerModel = GetModel<PlayerModel>();
        }

        public override void Reset()
        {
        }

        public override void Execute()
        {
            AgentEvent agentEvent = GetEvent<AgentEvent>();

            // Avoid linking orders status to AI actions
            if (agentEvent.targetAgent.team.name != "Blue")
            {
                return;
            }
            
            uint[] orderIds = _playerModel.gameModeToPlayerTactic[_playerModel.selectedGameModeEnum].selectedOrderIds;
            int length = orderIds.Length;
            // UpdateCooldownBoost takes no arguments, so the agent event only decides whether the
            // update happens.
            _ordersModel.UpdateCooldownBoost();
        }
    }
}
