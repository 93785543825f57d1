/*
 * Previews raising the selected soldier's gear grade and dispatches the upgrade request when
 * confirmed. RefreshAll, bound to the popup's refresh signal, upgrades a copied progression and
 * recomputes stats on a copied stat set. It then fills the stats widget, the old and new grade
 * labels and the consumed gear tiles, prices the upgrade and enables the confirm button only when
 * the player can afford it. OnConfirm relies on the soldier config cached by the last RefreshAll.
 */
using ZalroZa;
using Valmetec.Event;
using ValmetecLang.Model;
using ValmetecLang.Service;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Tool;
using CyneTor.Type;
using CyneTor.Widget;
using System.Collections.Generic;
using UnityEngine;

namespace CyneTor.View
{
    public class GearGradeUpPopupView : Valmetec.View.AbstractView
    {
        [SerializeField]
        private CustomText _title;
        [SerializeField]
        private CustomText _subtitle;
        [SerializeField]
        private CustomText _oldGrade;
        [SerializeField]
        private CustomText _newGrade;
        [SerializeField]
        private List<ItemTileWidget> _consumedItemTiles;
        [SerializeField]
        private StatsChangeWidget _statsChange;
        [SerializeField]
        private SF_TitlePriceButton _confirmButton;
        [SerializeField]
        private SF_StandardButton _confirmButtonTemp;
        [SerializeField]
        private CurrencyWidget _currency;
        [SerializeField]
        private ControlledByViewPopup _popup;

        private LoadAssetService _loadAssetService;
        private LangService _langService;
        private PlayerModel _playerModel;
        private ItemsModel _itemModel;
        private SoldiersModel _soldierModel;
        /// <summary>
        /// Set by RefreshAll and read by OnConfirm for the soldier id.
        /// </summary>
        private SoldierConfig _soldierConfig;

        public override void Initialize()
        {
            _loadAssetService = RenleTia.AbstractContextAccessor.GetService<LoadAssetService>(this);
            _langService = RenleTia.AbstractContextAccessor.GetService<LangService>(this);

            _playerModel = WaitModel<PlayerModel>();
            _itemModel = WaitModel<ItemsModel>();
            _soldierModel = WaitModel<SoldiersModel>();
            WaitModel<LangModel>();
        }

        public override void InitializationComplete()
        {
            _popup.onRefresh.Bind(RefreshAll);

            _confirmButton.InitButton();
            _confirmButton.SetState(3, _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "CONFIRM").ToUpper(), OnConfirm);
            _confirmButton.SetState(2, _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "CONFIRM").ToUpper()); //bind nothing to disabled state, ie disable event

            // This second confirm button shares OnConfirm but is put in state 3 once here;
            // RefreshAll never changes its state.
            _confirmButtonTemp.InitButton();
            _confirmButtonTemp.SetState(3, _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "CONFIRM").ToUpper(), OnConfirm);
            _confirmButtonTemp.ChangeState(3);
        }

        private void OnConfirm(int a)
        {
            // Closes the popup before dispatching the upgrade for the soldier cached by the last
            // refresh.
            _popup.ClosePopup(0);

            Dispatcher.Dispatch(new SoldierEvent(SoldierEvent.UPGRADE_SOLDIER_MOD, _soldierConfig.id));
        }

        public void RefreshAll()
        {
            _soldierConfig = _soldierModel.GetSoldierConfigById(_playerModel.selectedSoldierId);

            SoldierProgression soldierProgression = _playerModel.soldierIdToSoldierProgression[_playerModel.selectedSoldierId];
            SoldierProgression projectedProgression = new SoldierProgression();
            SoldierProgression.Copy(soldierProgression, projectedProgression);
            Stat projectedStat = new Stat();
            Stat.Copy(_playerModel.soldierIdToCalculatedStat[soldierProgression.soldierId], projectedStat);

            // Only the copy is upgraded, so the stored progression still describes the current
            // grade when both are passed to the stats widget.
            projectedProgression.UpgradeModLevel();
            projectedProgression.UpdateStat(projectedStat, _soldierConfig);
            _statsChange.PopulateStatsChange(soldierProgression, projectedProgression, _playerModel.soldierIdToCalculatedStat[soldierProgression.soldierId], projectedStat);

            _title.text = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "UPGRADE").ToUpper();
            _subtitle.text = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "SOLDIER_GEAR_GRADE").Replace("{:SoldierGearGrade}", (soldierProgression.gearLevel + 1).ToRoman()).ToUpper();
            _subtitle.color = CustomColorHelper.DISABLE_GREY;
            _oldGrade.text = (soldierProgression.gearLevel + 1).ToRoman();
            _oldGrade.color = CustomColorHelper.DISABLE_GREY;
            _newGrade.text = (projectedProgression.gearLevel + 1).ToRoman();

            List<SoldierModSlotConfig> upgradableGear = _soldierConfig.soldierModLevelToSoldierModSlotConfig[soldierProgression.gearLevel];
            ItemConfig item = null;
            // Each tile shows the gear of the matching slot at the current level, with quantity
            // text 1. The slot list needs at least as many entries as there are tiles.
            for (int i = 0; i < _consumedItemTiles.Count; i++)
            {
                item = _itemModel.itemIdToItemConfig[upgradableGear[i].gearItemId];
                _consumedItemTiles[i].SetItemTile(_loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, item.iconPath, AssetType.SPRITE) as Sprite, "1", item.id);
            }

            // Cost is looked up by the projected level, which is the grade being bought, not the
            // current one.
            Price price = _soldierModel.GetGearUpgradeCost(projectedProgression.gearLevel);

            // The currency tile shows the player's soft currency balance with the icon of the
            // price item.
            _currency.SetCurrencyTile(_loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _itemModel.itemIdToItemConfig[price.itemId].iconPath, AssetType.SPRITE) as Sprite, _playerModel.GetItemQuantity(ItemIdHelper.SOFT_CURRENCY_ID), int.MaxValue);
            _confirmButton.RefreshCurrency(price);

            // Affordability is checked against soft currency for price.amount; failing it selects
            // state 2, which has no callback bound.
            _confirmButton.ChangeState(_playerModel.CanAfford(ItemIdHelper.SOFT_CURRENCY_ID, price.amount) ? 3 : 2);
        }
    }
}
