/*
 * Binds the application model and three services for tracking, inventory and progression. It maps
 * no event keys, so nothing here routes events to those services.
 */
using CyneTor.Controller;
using CyneTor.Service;
using RenleTia;
using Valmetec.Event;

namespace CyneTor.Extension
{
	public class TrackingExtension : AbstractContextExtension
	{

		public override void BindExtensionControllers()
		{
		}

		public override void BindExtensionModels()
		{
			BindModel< Model.ApplicationModel >();
		}

		public override void BindExtensionServices()
		{
			BindService< TrackingService >();
			BindService< InventoryService >();
			BindService< ProgressionService >();
		}
	}

}
