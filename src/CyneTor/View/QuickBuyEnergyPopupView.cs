/*
 * Shows a popup where the player spends hard currency on a fixed amount of a refillable energy
 * item, with live balances, a price and refill timers. The popup component's refresh event calls
 * RefreshAll. RefreshAll then subscribes to clock ticks and item quantity changes, so the display
 * keeps updating while the popup is open. The buy button dispatches a quick-buy event for the last
 * energy id shown, and CheckLock switches the button between its buyable and locked states.
 * Closing unbinds both subscriptions before it pops the view and stops the sequence.
 */
namespace CyneTor.View
{
	using ZalroZa;
	using RenleTia;
	using Valmetec.View;
	using ValmetecLang.Model;
	using ValmetecLang.Service;
	using CyneTor.Event;
	using CyneTor.Helper;
	using CyneTor.Model;
	using CyneTor.Service;
	using CyneTor.Tool;
	using CyneTor.Type;
	using CyneTor.Widget;
	using System;
	using System.Text;
	using UnityEngine;
	using UnityEngine.UI;

	public class QuickBuyEnergyPopupView : AbstractView
	{
		// COMPONENT
		[SerializeField]
		private CustomText _title = null;
		[SerializeField]
		private CustomText _description = null;
		[SerializeField]
		private CustomText _fullRefillTimer = null;

		[SerializeField]
		private SF_TitlePriceButton _buyButton = null;
		[SerializeField]
		private SF_BasicButton _closeButton = null;

		[SerializeField]
		private CurrencyWidget _hardCurrencyWidget = null;
		[SerializeField]
		private CurrencyWidget _energyWidget = null;

		[SerializeField]
		private BuyQuickItemPopup _popup = null;
		[SerializeField]
		private Image _bigIcon = null;



		/// <summary>
		/// Energy id last accepted by RefreshAll. It stays 0 until then, and both the buy dispatch
		/// and RefreshTimer read it.
		/// </summary>
		private uint _energyId = 0;


		// SERVICE
		private LoadAssetService _loadAssetService = null;
		private MetaClockService _metaClockService = null;
		private LangService _langService = null;

		// MODEL
		private PlayerModel _playerModel = null;
		private ItemsModel _itemModel = null;
		private ConstantModel _constantModel = null;



		public QuickBuyEnergyPopupView()
		{
		}

		public override void Initialize()
		{
			// Get Service
			this._loadAssetService = this.GetService<LoadAssetService>();
			this._metaClockService = this.GetService<MetaClockService>();
			this._langService = this.GetService<LangService>();

			// Get Model
			this._playerModel = this.WaitModel<PlayerModel>();
			this._itemModel = this.WaitModel<ItemsModel>();
			this._constantModel = this.WaitModel<ConstantModel>();
			this.WaitModel<LangModel>();
		}

		public override void InitializationComplete()
		{
			// The lambda adapts the one-argument refresh event to RefreshAll's two-parameter
			// signature. The second argument is never read.
			this._popup.onRefresh.Bind((uint energyId) => { this.RefreshAll(energyId, 0.0f); });

			this._closeButton.onClick.AddListener(this.OnCloseButtonClick);

			// Buy button
			this._buyButton.InitButton();
			// State 3 carries the buy callback and state 2 has no click action. CheckLock later
			// picks between these two states.
			this._buyButton.SetState(3, "", this.OnBuyEnergy);
			((SF_AbstractStateButton)this._buyButton).SetState(2, "", (Action<int>)null);
		}

		private void OnBuyEnergy(int _)
		{
			this.Dispatcher.Dispatch(new ItemEvent(ItemEvent.BUY_QUICK_ITEM, this._energyId));
		}

		private void OnCloseButtonClick(int _)
		{
			// The HasCallback checks avoid unbinding callbacks that were never bound. That happens
			// when RefreshAll only ever received non-refillable ids and so bound nothing.
			if (this._metaClockService.clockTicked.HasCallback(this.RefreshTimer))
			{
				this._metaClockService.clockTicked.Unbind(this.RefreshTimer);
			}
			if (this._playerModel.itemQuantitiesChanged.HasCallback(this.RefreshAll))
			{
				this._playerModel.itemQuantitiesChanged.Unbind(this.RefreshAll);
			}
			this._popup.currentSequence.PopView();
			this._popup.currentSequence.StopSequence();
		}

		/// <summary>
		/// Ids that are not refillable are ignored, so the previous display stays as it was.
		/// Because binding is guarded, repeated refreshes do not stack duplicate subscriptions,
		/// even though this method is also bound to quantity changes.
		/// </summary>
		public void RefreshAll(uint energyId, float a)
		{
			if (ItemIdHelper.IsItemRefillable(energyId))
			{
				if (!this._metaClockService.clockTicked.HasCallback(this.RefreshTimer))
				{
					this._metaClockService.clockTicked.Bind(this.RefreshTimer);
				}
				if (!this._playerModel.itemQuantitiesChanged.HasCallback(this.RefreshAll))
				{
					this._playerModel.itemQuantitiesChanged.Bind(this.RefreshAll);
				}
				// This must be stored before the lookups below, because they index configs and
				// quantities by _energyId rather than by the parameter.
				this._energyId = energyId;
				this._title.text = this._langService.GetText(this._langService.LoadFileFromName("Item/Info"), this._itemModel.itemIdToItemConfig[this._energyId].nameKey).ToUpper();

				this._hardCurrencyWidget.SetCurrencyTile(
					this._loadAssetService.LoadAsset(
						AssetBundlesHelper.UI_ASSETS,
						this._itemModel.itemIdToItemConfig[ItemIdHelper.HARD_CURRENCY_ID].iconPath,
						AssetType.Sprite) as Sprite,
						this._playerModel.GetItemQuantity(ItemIdHelper.HARD_CURRENCY_ID),
						int.MaxValue);
				this._energyWidget.SetCurrencyTile(
						this._loadAssetService.LoadAsset(
						AssetBundlesHelper.UI_ASSETS,
						this._itemModel.itemIdToItemConfig[this._energyId].iconPath,
						AssetType.Sprite) as Sprite,
						this._playerModel.GetItemQuantity(this._energyId),
						ItemHelper.GetItemCap(this._playerModel, _constantModel, this._energyId));

				this._bigIcon.sprite = (this._loadAssetService.LoadAsset(
						AssetBundlesHelper.UI_ASSETS,
						this._itemModel.itemIdToItemConfig[this._energyId].iconPath,
						AssetType.Sprite) as Sprite);

				// The price is the energy cost constant times the buy amount, truncated to int.
				// For example, a cost of 10 and an amount of 5 give a price of 50 hard currency.
				this._buyButton.RefreshCurrency(
					new Price(ItemIdHelper.HARD_CURRENCY_ID,
						(int)(this._constantModel.idToConstant[ConstantIdHelper.PVE_ENERGY_COST] * this._constantModel.idToConstant[ConstantIdHelper.PVE_ENERGY_BUY_AMOUNT])));
				// CheckLock recomputes the same product. The item is buyable when the price is
				// less than or equal to the balance: with a price of 50, holding 50 unlocks the
				// button and holding 49 locks it.
				this.CheckLock();

				StringBuilder buyQuantity = new StringBuilder(this._langService.GetText(this._langService.LoadFileFromName("UI/Generic"), "BUY_QUANTITY"));
				// Fills the {:Quantity} placeholder with the same buy amount that was used in the
				// price.
				buyQuantity = buyQuantity.Replace("{:Quantity}", this._constantModel.idToConstant[ConstantIdHelper.PVE_ENERGY_BUY_AMOUNT].ToString());
				this._buyButton.RefreshTitle(buyQuantity.ToString().ToUpper());

				// This runs last, so the description and timer reflect the energy id and
				// quantities just set.
				this.RefreshTimer();
			}
		}

		private void CheckLock()
		{
			if ((int)(this._constantModel.idToConstant[ConstantIdHelper.PVE_ENERGY_COST] * this._constantModel.idToConstant[ConstantIdHelper.PVE_ENERGY_BUY_AMOUNT])
				<= this._playerModel.GetItemQuantity(ItemIdHelper.HARD_CURRENCY_ID))
			{
				this._buyButton.ChangeState(3);
			}
			else
			{
				this._buyButton.ChangeState(2);
			}
		}

		/// <summary>
		/// Runs on every clock tick while bound. Below the cap it shows the refill seconds and the
		/// full-refill timer; at or above the cap it shows the cap-reached text and hides the
		/// timer.
		/// </summary>
		private void RefreshTimer()
		{
			// Set active
			if (this._playerModel.GetItemQuantity(this._energyId) < ItemHelper.GetItemCap(this._playerModel, this._constantModel, this._energyId))
			{
				this._fullRefillTimer.gameObject.SetActive(true);
				StringBuilder token = new StringBuilder(this._langService.GetText(this._langService.LoadFileFromName("UI/Generic"), "ENERGY_REFRESH_TIMER"));
				// The result needs no reassignment, because StringBuilder.Replace edits the
				// builder in place.
				token.Replace("{:ItemName}", this._langService.GetText(this._langService.LoadFileFromName("Item/Info"), this._itemModel.itemIdToItemConfig[this._energyId].nameKey));
				token = token.Replace("{:Timer}", StringFormatHelper.SecondToTime(this._playerModel.itemIdToRefillSecondSpent[_energyId]));
				this._description.text = token.ToString().ToUpper();

				token = new StringBuilder(this._langService.GetText(this._langService.LoadFileFromName("UI/Generic"), "ENERGY_TIMER_FULL"));
				// The full-refill time and the seconds already spent are added before formatting.
				// For example, 600 plus 30 gives 630 seconds.
				token = token.Replace("{:Timer}", StringFormatHelper.SecondToTime(ItemHelper.GetFullRefillTime(this._playerModel, this._constantModel, this._energyId) + this._playerModel.itemIdToRefillSecondSpent[_energyId]));
				this._fullRefillTimer.text = token.ToString().ToUpper();
			}
			else
			{
				StringBuilder token = new StringBuilder(this._langService.GetText(this._langService.LoadFileFromName("UI/Generic"), "ENERGY_CAP_REACHED"));
				token.Replace("{:ItemName}", this._langService.GetText(this._langService.LoadFileFromName("Item/Info"), this._itemModel.itemIdToItemConfig[this._energyId].nameKey));
				this._description.text = token.ToString().ToUpper();
				// The timer object is reactivated by the below-cap branch once the quantity drops
				// under the cap.
				this._fullRefillTimer.gameObject.SetActive(false);
			}
		}
	}
}
