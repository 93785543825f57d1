/*
 * Base class for controllers that talk to the network service. It raises the in-game loading flag,
 * sends activities or model pulls, and routes the service's callback to success and failure
 * handlers that subclasses can override. The _params dictionary belongs to each controller
 * instance and is cleared by this class's Reset.
 */
using System.Collections.Generic;
namespace CyneTor.Controller
{
    using Helper;
    using Model;
    using Valmetec.Controller;
    using Valmetec.Model;
    using Valmetec.Network;

    public abstract class NetworkAbstractController : AbstractController
    {
        private UIModel _uiModel;
        private NetworkService _networkService;
        protected Dictionary<string, object> _params = new Dictionary<string, object>();

        protected NetworkAbstractController() : base() { }


        public override void CreationComplete()
        {
            _networkService = GetService<NetworkService>();
            _uiModel = GetModel<UIModel>();
        }

        public override void Reset()
        {
            _params.Clear();
        }
	
		public void PushActivity(Activity activity)
        {
            // Activities whose names are in the ignored set run without raising the loading flag.
            if (!RouteHelper.IGNORED_INGAME_LOADING_SCENE_NAME.Contains(activity.name))
            {
                _uiModel.isInGameLoadingDisplayed = true;
            }
            _networkService.PushActivity(activity, NetworkActivityReceived);
        }

        public void PullModel(IModel model, IModel parentModel = null, bool useIdentifier = false)
        {
            _uiModel.isInGameLoadingDisplayed = true;
            _networkService.PullModel(model, parentModel, NetworkActivityReceived, useIdentifier);
        }

        private void NetworkActivityReceived(bool success)
        {
            if (success)
            {
                // The loading flag is cleared only on success. On failure the flag is left as it
                // is and NetworkActivityFail runs.
                _uiModel.isInGameLoadingDisplayed = false;
                NetworkActivitySuccess();
            }
            else
            {
                NetworkActivityFail();
            }
        }

        public virtual void NetworkActivitySuccess()
        {
        }

        public virtual void NetworkActivityFail()
        {
        }
    }
}
