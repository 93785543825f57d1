/*
 * Buys energy for the PvE mode with hard currency. Execute takes the gain and the price from
 * constants and sends a request. The player's items change only in NetworkActivitySuccess, which
 * uses the itemId, gain and price that Execute stored, so those fields must keep their values
 * between the two calls.
 */
using RenleTia;
using CyneTor.Event;
using CyneTor.Model;
using CyneTor.Type;
using Valmetec.Network;

namespace CyneTor.Controller
{
	/// <summary>
	/// PvE - Quick item: Controller for buying items (here Energy).
	/// </summary>
	public class BuyQuickItemController : NetworkAbstractCommonController
	{
		#region Private members
		private ConstantModel _constantModel;
		private Price price = new Price();
		private uint itemId;
		private int gain;
		#endregion

		#region Constructors
		public BuyQuickItemController() : base() { }
		#endregion

		#region Main Behaviours
		public override void CreationComplete()
		{
			base.CreationComplete();
			_constantModel = this.GetModel<ConstantModel>();
		}

		public override void Execute()
		{
			ItemEvent itemEvent = this.GetEvent<ItemEvent>();
			itemId = itemEvent.itemId;

			// Any other item id is ignored, and no request is pushed.
			if (itemId == Helper.ItemIdHelper.ENERGY_ID)
			{
				gain = ((int)_constantModel.idToConstant[Helper.ConstantIdHelper.PVE_ENERGY_BUY_AMOUNT]);
				price.itemId = Helper.ItemIdHelper.HARD_CURRENCY_ID;
				// The price scales with the gain. For example, a buy amount of 10 at a per-unit
				// cost of 2.5 gives 25 hard currency; the int cast drops any fraction.
				price.amount = (int)(gain * _constantModel.idToConstant[Helper.ConstantIdHelper.PVE_ENERGY_COST]);

				_params.Clear();

				PushActivity(new Activity("hard.energy", _params, _networkCommonReponseModel, false));
			}
		}

		public override void NetworkActivitySuccess()
		{
			_playerModel.AddItems(itemId, gain);
			_playerModel.RemoveItems(price.itemId, price.amount);

			base.NetworkActivitySuccess();
		}

		public override void Reset() { }
		#endregion
	}
}
