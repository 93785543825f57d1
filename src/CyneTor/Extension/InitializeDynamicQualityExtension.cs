/*
 * Binds a device-parameters model and service plus the dynamic-quality initialization controller.
 * At startup it enqueues INIT_DYNAMIC_QUALITY through the same ENQUEUE_START_EVENT wrapper the
 * other initialization extensions use, so it runs from the startup queue.
 */
using DeviceParams;

using RenleTia;
using Valmetec.EventDispatcher;

using CyneTor.Controller;
using CyneTor.Event;

namespace CyneTor.Extension
{
	public class InitializeDynamicQualityExtension : AbstractContextExtension
	{
		public override void BindExtensionControllers()
		{
			BindController< DynamicQualityInitializationController>( InitializationEvent.INIT_DYNAMIC_QUALITY );
		}

		public override void BindExtensionModels()
		{
			BindModel< DeviceParamsModel>();
		}

		public override void BindExtensionServices()
		{
			BindService< DeviceParamsService>();
		}
		
		public override void DispatchStartEvents(Dispatcher dispatcher)
		{
			dispatcher.Dispatch( new StartingApplicationEvent( StartingApplicationEvent.ENQUEUE_START_EVENT, new InitializationEvent( InitializationEvent.INIT_DYNAMIC_QUALITY ) ) );
		}
	}
}
