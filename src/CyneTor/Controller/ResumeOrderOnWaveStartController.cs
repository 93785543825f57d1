/*
 * Tells the orders model that a wave has started by calling OnWaveStart each time the controller
 * runs, without reading any event data.
 */
namespace CyneTor.Controller
{
    using Model;
    using Valmetec.Controller;

    public class ResumeOrderOnWaveStartController : AbstractController
    {
        private OrdersModel _ordersModel;

        public ResumeOrderOnWaveStartController() : base()
        {
        }

        public override void CreationComplete()
        {
            _ordersModel = GetModel<OrdersModel>();
        }

        public override void Execute()
        {
            _ordersModel.OnWaveStart();
        }

        public override void Reset()
        {
        }
    }
}
