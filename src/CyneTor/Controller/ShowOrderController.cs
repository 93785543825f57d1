/*
 * Shows or hides an order slot on the orders model, using the index and flag from an
 * OrderBoolEvent.
 */
namespace CyneTor.Controller
{
    using Model;
    using Valmetec.Controller;
    using Event;

	public class ShowOrderController : AbstractController
    {
        private OrdersModel _ordersModel;

        public ShowOrderController() : base()
        {
        }

        public override void CreationComplete()
        {
            _ordersModel = GetModel<OrdersModel>();
        }

        public override void Execute()
        {
            OrderBoolEvent orderBoolEvent = GetEvent<OrderBoolEvent>();
            // The same event type feeds LockOrderController, where the flag means locked.
            _ordersModel.Show(orderBoolEvent.index, orderBoolEvent.value);
        }

        public override void Reset()
        {
        }
    }
}
