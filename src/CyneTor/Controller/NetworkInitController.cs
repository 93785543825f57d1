/*
 * Builds one connection model from the player, asset bundle and event models at creation, and
 * hands it to the network service each time Execute runs.
 */
namespace CyneTor.Controller
{
    using ZalroZa;
    using Model;
    using Valmetec.Controller;
    using Valmetec.Network;

    public class NetworkInitController : AbstractController
    {
        private NetworkService _networkService;
        private ConnectionModel _connectionModel;

        public NetworkInitController() : base ()
        {
        }

        public override void CreationComplete()
        {
            _networkService = GetService<NetworkService>();
            // The connection model is created here, not fetched, so it exists only in this
            // controller while referencing the shared models.
            _connectionModel = new ConnectionModel();
            _connectionModel.player = GetModel<PlayerModel>();
            _connectionModel.assetBundle = GetModel<AssetBundleModel>();
            _connectionModel.events = GetModel<EventModel>();
        }

        public override void Execute()
        {
            _networkService.Init(_connectionModel);
        }

        public override void Reset()
        {
        }
    }
}
