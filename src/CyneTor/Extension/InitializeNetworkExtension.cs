/*
 * Binds the player model, the network service and two controllers, one for INIT_NETWORK and one
 * for INIT_PLAYER. It enqueues no start events itself; INIT_PLAYER is enqueued by the config
 * extension.
 */
using CyneTor.Controller;
using CyneTor.Event;
using CyneTor.Model;

using RenleTia;
using Valmetec.Network;

namespace CyneTor.Extension
{
	/// <summary>
	/// Extension used to initialize communications system with
	/// back end server.
	/// </summary>
	public class InitializeNetworkExtension : AbstractContextExtension
	{
		public override void BindExtensionModels()
		{
			BindModel< PlayerModel >();
		}

		public override void BindExtensionControllers()
		{
			BindController< NetworkInitController >( InitializationEvent.INIT_NETWORK );
			BindController< PlayerInitializationController >( InitializationEvent.INIT_PLAYER );
		}

		public override void BindExtensionServices()
		{
			BindService< NetworkService >();
		}
    }
}
