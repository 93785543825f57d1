/*
 * Passes the game mode, the order slot number and the picked order ids from the event to the
 * player model's per-mode order selection setter.
 */
namespace CyneTor.Controller
{
    using Model;
    using Valmetec.Controller;
    using Event;

    public class PickOrderController : AbstractController
    {
        private PlayerModel _playerModel;

        public PickOrderController() : base()
        {
        }

        public override void CreationComplete()
        {
            _playerModel = GetModel<PlayerModel>();
        }

        public override void Execute()
        {
            PickOrderEvent pickOrderEvent = GetEvent<PickOrderEvent>();
            _playerModel.SetSelectedOrderIdsByGameMode(pickOrderEvent.gameModeEnum, pickOrderEvent.orderNumber, pickOrderEvent.pickedOrderIds);
        }

        public override void Reset()
        {
        }
    }
}
