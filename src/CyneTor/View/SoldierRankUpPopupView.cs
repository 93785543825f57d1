/*
 * Builds a confirmation popup that raises the selected soldier's rank, or unlocks the soldier if
 * it is still locked. Each popup refresh runs RefreshAll, which reads the selected soldier from
 * PlayerModel and builds a preview progression at the target rank. It then fills in the rank text,
 * the token cost, the portrait, the stat changes and the price. Confirm dispatches an upgrade or
 * unlock SoldierEvent, and Find More dispatches an ItemEvent for the soldier's token. Both
 * handlers use the config stored by the last refresh.
 */
using System;
using System.Text;
using ZalroZa;
using RenleTia;
using Valmetec.Event;
using Valmetec.View;
using CyneTor.Controller;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Tool;
using CyneTor.Type;
using CyneTor.Widget;
using ValmetecLang.Model;
using ValmetecLang.Service;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.View
{
	public class SoldierRankUpPopupView : AbstractView
	{
		[SerializeField]
		private CustomText _title;

		[SerializeField]
		private CustomText _subtitle;

		[SerializeField]
		private ConsumableItemTileWidget _consumedTokens;

		[SerializeField]
		private StatsChangeWidget _statsChange;

		[SerializeField]
		private SF_StandardButton _findMoreButton;

		[SerializeField]
		private SF_TitlePriceButton _confirmButton;

		[SerializeField]
		private CurrencyWidget _currency;

		[SerializeField]
		private RankUpSoldierPortraitWidget _soldierPortrait;

		[SerializeField]
		private ControlledByViewPopup _popup;

		private LoadAssetService _loadAssetService;

		private LangService _langService;

		private PlayerModel _playerModel;

		private ItemsModel _itemModel;

		private SoldiersModel _soldierModel;

		private SoldierConfig _soldierConfig;

		/// <summary>
		/// Fetches services and waits on models; LangModel is awaited only and not kept.
		/// </summary>
		public override void Initialize()
		{
			_loadAssetService = AbstractContextAccessor.GetService<LoadAssetService>(this);
			_langService = AbstractContextAccessor.GetService<LangService>(this);
			_playerModel = WaitModel<PlayerModel>();
			_itemModel = WaitModel<ItemsModel>();
			_soldierModel = WaitModel<SoldiersModel>();
			WaitModel<LangModel>();
		}

		public override void InitializationComplete()
		{
			// RefreshAll must run before either button is pressed, because both handlers read the
			// _soldierConfig it sets.
			_popup.onRefresh.Bind(RefreshAll);
			_confirmButton.InitButton();
			// Only state 3 carries OnConfirm; state 2 shows the same label with no handler, and
			// RefreshAll picks between them by affordability.
			_confirmButton.SetState(3, _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "CONFIRM").ToUpper(), OnConfirm);
			_confirmButton.SetState(2, _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "CONFIRM").ToUpper());
			_findMoreButton.InitButton();
			_findMoreButton.SetState(0, _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "FIND").ToUpper(), OnFindMore);
		}

		private void OnConfirm(int state)
		{
			// Closes the popup, then dispatches an upgrade if the selected soldier is already
			// owned, otherwise an unlock.
			_popup.ClosePopup();
			if (_playerModel.HasSoldier(_playerModel.selectedSoldierId))
			{
				base.Dispatcher.Dispatch(new SoldierEvent(SoldierEvent.UPGRADE_SOLDIER_RANK, _soldierConfig.id));
			}
			else
			{
				base.Dispatcher.Dispatch(new SoldierEvent(SoldierEvent.UNLOCK_SOLDIER, _soldierConfig.id));
			}
		}

		private void OnFindMore(int state)
		{
			_popup.ClosePopup();
			base.Dispatcher.Dispatch(new ItemEvent(ItemEvent.FIND_ITEM, _itemModel.soldierIdToTokenId[_soldierConfig.id]));
		}

		public void RefreshAll()
		{
			_soldierConfig = _soldierModel.GetSoldierConfigById(_playerModel.selectedSoldierId);
			SoldierProgression currentProgression = _playerModel.soldierIdToSoldierProgression[_playerModel.selectedSoldierId];
			// The preview is applied to new SoldierProgression and Stat instances filled via Copy,
			// not to the entries stored in the player model dictionaries.
			SoldierProgression nextProgression = new SoldierProgression();
			SoldierProgression.Copy(currentProgression, nextProgression);
			Stat nextStat = new Stat();
			Stat.Copy(_playerModel.soldierIdToCalculatedStat[currentProgression.soldierId], nextStat);
			// An unlocked soldier previews rank + 1 with recomputed stats (rank 3 previews 4); a
			// locked one previews its tier's start rank with the stats panel hidden.
			if (currentProgression.unlocked)
			{
				nextProgression.rank++;
				nextProgression.UpdateStat(nextStat, _soldierConfig);
				_statsChange.gameObject.SetActive(true);
				_statsChange.PopulateStatsChange(currentProgression, nextProgression, _playerModel.soldierIdToCalculatedStat[currentProgression.soldierId], nextStat);
			}
			else
			{
				nextProgression.rank = _soldierModel.tierIdToTierConfig[_soldierConfig.tierId].startRank;
				_statsChange.gameObject.SetActive(false);
			}
			_title.text = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "UPGRADE").ToUpper();
			StringBuilder stringBuilder = new StringBuilder(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "SOLDIER_RANK"));
			// The subtitle shows the current rank, while the portrait below highlights the
			// previewed rank.
			stringBuilder = stringBuilder.Replace("{:SoldierRank}", currentProgression.rank.ToString());
			_subtitle.text = stringBuilder.ToString().ToUpper();
			_subtitle.color = CustomColorHelper.DISABLE_GREY;
			ItemConfig itemConfig = _itemModel.itemIdToItemConfig[_itemModel.soldierIdToTokenId[_soldierConfig.id]];
			_consumedTokens.SetItemTile(_loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, itemConfig.iconPath) as Sprite, StringFormatHelper.GetFractionFormat(_soldierModel.GetNextRankTokenCost(currentProgression).ToString(), _playerModel.GetItemQuantity(itemConfig.id).ToString()), itemConfig.id, false);
			_soldierPortrait.SetSoldierPortrait(_loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _soldierConfig.portraitSmall) as Sprite, _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _soldierModel.GetSoldierFaction(_soldierConfig.id).icon) as Sprite, nextProgression.rank);
			_soldierPortrait.HighllightRank(nextProgression.rank);
			Price nextRankCurrencyCost = _soldierModel.GetNextRankCurrencyCost(currentProgression);
			_currency.SetCurrencyTile(_loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _itemModel.itemIdToItemConfig[nextRankCurrencyCost.itemId].iconPath) as Sprite, _playerModel.GetItemQuantity(ItemIdHelper.SOFT_CURRENCY_ID));
			_confirmButton.RefreshCurrency(nextRankCurrencyCost);
			// State 3 is chosen only when the soft currency balance covers the next rank's price
			// amount.
			_confirmButton.ChangeState(_playerModel.CanAfford(ItemIdHelper.SOFT_CURRENCY_ID, nextRankCurrencyCost.amount) ? 3 : 2);
		}
	}
}
