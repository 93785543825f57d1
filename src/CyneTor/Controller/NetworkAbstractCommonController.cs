/*
 * Gives network controllers access to the player model and a shared response model. On success it
 * copies the completed objective count from the response to the player.
 */
namespace CyneTor.Controller
{
    using Model;
    using Valmetec.Network;

    public abstract class NetworkAbstractCommonController : NetworkAbstractController
    {
        protected PlayerModel _playerModel;
        protected NetworkCommonResponseModel _networkCommonReponseModel;

        protected NetworkAbstractCommonController() : base() { }

        public override void CreationComplete()
        {
            base.CreationComplete();
            _playerModel = GetModel<PlayerModel>();
            // The virtual call lets subclasses choose the response model type. The loot subclass
            // relies on this to create a loot response.
            InitializeResponseModel();
        }

        public virtual void InitializeResponseModel()
        {
            _networkCommonReponseModel = new NetworkCommonResponseModel();
        }

        public override void NetworkActivitySuccess()
        {
            _playerModel.completedObjectiveQuantity = _networkCommonReponseModel.completedObjectiveQuantity;
        }

        public override void Reset()
        {
        }
    }
}
