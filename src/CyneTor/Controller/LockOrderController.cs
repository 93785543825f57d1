/*
 * Locks or unlocks an order slot on the orders model, using the slot index and flag from the
 * event.
 */
namespace CyneTor.Controller
{
    using Model;
    using Valmetec.Controller;
    using Event;

    public class LockOrderController : AbstractController
    {
        private OrdersModel _ordersModel;

        public LockOrderController() : base()
        {
        }

        public override void CreationComplete()
        {
            _ordersModel = GetModel<OrdersModel>();
        }

        public override void Execute()
        {
            // OrderBoolEvent also drives ShowOrderController, which reads its flag as visibility.
            OrderBoolEvent orderBoolEvent = GetEvent<OrderBoolEvent>();
            // Usefull if prerequisites to update orders button state
            _ordersModel.Lock(orderBoolEvent.index, orderBoolEvent.value);
        }

        public override void Reset()
        {
        }
    }
}
