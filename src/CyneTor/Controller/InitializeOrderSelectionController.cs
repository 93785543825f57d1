/*
 * Prepares the order selection for the current game mode. It copies the display threshold
 * constant, loads the player's selected order ids into the orders model, and wires a prerequisite
 * observer when order id 3 is selected.
 */
namespace CyneTor.Controller
{
    using Model;
    using Valmetec.Controller;
    using Service;
    using Type;
    using Helper;

	public class InitializeOrderSelectionController : AbstractController
    {
        private ConstantModel _constantModel;
        private OrdersModel _ordersModel;
        private PlayerModel _playerModel;
        private ObserverService _observerService;

		public InitializeOrderSelectionController() : base()
        {
        }

        public override void CreationComplete()
        {
            _constantModel = GetModel<ConstantModel>();
            _ordersModel = GetModel<OrdersModel>();
            _playerModel = GetModel<PlayerModel>();
            _observerService = GetService<ObserverService>();
        }

        public override void Reset()
        {
        }

        public override void Execute()
        {
            _ordersModel.showThreshold = _constantModel.idToConstant[ConstantIdHelper.ORDER_TRESHOLD_DURATION];
            // The selection must be set before AttachOrderPrerequisites runs, because that method
            // reads selectedIds[0] and selectedIds[1].
            _ordersModel.SetOrdersSelection(_playerModel.GetSelectedOrderIdsByGameMode(_playerModel.selectedGameModeEnum));

            AttachOrderPrerequisites();
        }

        private void AttachOrderPrerequisites()
        {
            // Without an observer service, the prerequisite is not attached and the order is not
            // locked.
            if (_observerService == null)
            {
                return;
            }

            if (_ordersModel.selectedIds[0] == 3u || _ordersModel.selectedIds[1] == 3u)
            {
                // The existing observer instance is fetched from the service's list by its type
                // index and reused, not created anew.
                AgainOrderPrerequisite prerequisite = _observerService.observers[_observerService.IndexOf<AgainOrderPrerequisite>()] as AgainOrderPrerequisite;
                // If both slots hold order 3, slot 0 is chosen. For example, selectedIds {5, 3}
                // gives orderIndex 1.
                prerequisite.orderIndex = _ordersModel.selectedIds[0] == 3u ? 0 : 1;
                _observerService.AttachObserver<AgainOrderPrerequisite>(prerequisite);
                
                // Locked until round 1 is succeeded
                _ordersModel.Lock(prerequisite.orderIndex, true);
            }
        }
    }
}
