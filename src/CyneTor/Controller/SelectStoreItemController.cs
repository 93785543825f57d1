/*
 * Records the store id and item index from the event as the current selection in the store model;
 * it sends no notification and does not validate either value.
 */
using Valmetec.Controller;
using RenleTia;
using CyneTor.Event;
using CyneTor.Model;

namespace CyneTor.Controller
{
	public class SelectStoreItemController : AbstractController
	{
		StoreModel _storeModel;

		public SelectStoreItemController() : base()
		{
		}

		public override void CreationComplete()
		{
			_storeModel = this.GetModel<StoreModel>();
		}

		public override void Reset()
		{
		}

		public override void Execute()
		{
			var e = GetEvent<StoreEvent>();
			_storeModel.selectedStoreId = e.storeId;
			_storeModel.selectedItemIndex = e.itemIndex;
		}

	}

}
