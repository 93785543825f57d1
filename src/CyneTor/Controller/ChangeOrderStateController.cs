/*
 * Applies an order state change taken from the incoming event to the orders model.
 */
namespace CyneTor.Controller
{
    using Model;
    using Valmetec.Controller;
    using Event;

    public class ChangeOrderStateController : AbstractController
    {
        private OrdersModel _ordersModel;

        public ChangeOrderStateController() : base()
        {
        }

        public override void CreationComplete()
        {
            _ordersModel = GetModel<OrdersModel>();
        }

        public override void Execute()
        {
            // The event's index picks which order slot gets the new state, and the state value is
            // passed to SetState unchanged.
            OrderStateEvent orderStateEvent = GetEvent<OrderStateEvent>();
            // Usefull if prerequisites to update orders button state
            _ordersModel.SetState(orderStateEvent.index, orderStateEvent.state);
        }

        public override void Reset()
        {
        }
    }
}
