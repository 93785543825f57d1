/*
 * Binds the asset bundle model, service and initialization controller. At startup it enqueues
 * INIT_BUNDLES as a start event instead of dispatching it directly.
 */
using ZalroZa;
using RenleTia;
using Valmetec.EventDispatcher;

using CyneTor.Controller;
using CyneTor.Event;

namespace CyneTor.Extension
{

	public class InitializeAssetBundleExtension : AbstractContextExtension
	{

        public override void BindExtensionModels()
        {
            BindModel<AssetBundleModel>();
        }

        public override void BindExtensionControllers()
        {
            BindController<AssetBundlesInitializationController>(AssetBundleEvent.INIT_BUNDLES);
        }

        public override void BindExtensionServices()
        {
            BindService<AssetBundleService>();
        }

        public override void DispatchStartEvents(Dispatcher dispatcher)
        {
            // The bundle event is wrapped in an ENQUEUE_START_EVENT. The startup-queue controller
            // bound by the navigation extension receives it, so the bundle controller does not run
            // during this call.
            dispatcher.Dispatch(new StartingApplicationEvent(StartingApplicationEvent.ENQUEUE_START_EVENT, new AssetBundleEvent(AssetBundleEvent.INIT_BUNDLES)));
        }
    }

}
