/*
 * Clears the item locator's search state by setting the last searched item id to 0 and then
 * calling the model's own Reset.
 */
using Valmetec.Controller;
using RenleTia;
using Valmetec.Model;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;

namespace CyneTor.Controller
{
	public class ResetFindItemController : AbstractController
	{
		ItemLocatorModel _itemLocatorModel;

		public ResetFindItemController() : base()
		{
		}

		public override void CreationComplete()
		{
			_itemLocatorModel = this.GetModel<ItemLocatorModel>();
		}

		public override void Execute()
		{
			_itemLocatorModel.lastItemIdSearched = 0;
			_itemLocatorModel.Reset();
		}

		public override void Reset()
		{
		}
	}
}
