/*
 * Hooks OnNetworkConnected to the network service's connected signal, or calls it at once with
 * true when the service already reports that it is initialized.
 */
using RenleTia;
using Valmetec.Network;
using Valmetec.View;
using UnityEngine;

namespace CyneTor.View
{
    public class NetworkConnectionView : AbstractView
    {
        private NetworkService _networkService;

        public NetworkConnectionView()
        {

        }

        public override void Initialize()
        {
            _networkService = GetService<NetworkService>(this);
            
            // Checking IsInit first covers a service that finished connecting before this view
            // initialized.
            if(!_networkService.IsInit())
			{
            	_networkService.connected.Bind(OnNetworkConnected);
			}
			else
			{
				OnNetworkConnected(true);
			}
        }

        public override void InitializationComplete()
        {
             
        }

        private void OnNetworkConnected(bool connected)
        {
            
        }
    }
}
