/*
 * Previews equipping one gear slot of the selected soldier and dispatches the equip request when
 * confirmed. RefreshAll, bound to the popup's refresh signal, stores the slot, sets its bit on a
 * copied progression, recomputes stats on a copied stat set and passes both before-and-after pairs
 * to the stats widget. The equip button's callback reads the slot and soldier config that
 * RefreshAll stored, so a refresh must come before it.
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
using UnityEngine.UI;

namespace CyneTor.View
{
    public class GearEquipPopupView : Valmetec.View.AbstractView
    {
        [SerializeField]
        private CustomText _title;
        [SerializeField]
        private CustomText _subTitle;
        [SerializeField]
        private CustomText _itemName;
        [SerializeField]
        private ItemTileWidget _itemTile;
        [SerializeField]
        private StatsChangeWidget _statsChange;
        [SerializeField]
        private SF_BasicButton _closeButton;
        [SerializeField]
        private SF_StandardButton _equipButton;
        [SerializeField]
        private GearEquipConfirmPopup _popup;

        private LoadAssetService _loadAssetService;
        private LangService _langService;
        private PlayerModel _playerModel;
        private ItemsModel _itemModel;
        private SoldiersModel _soldierModel;
        private SoldierConfig _soldierConfig;
        /// <summary>
        /// Slot picked by the last RefreshAll and sent with the equip event.
        /// </summary>
        private int _modSlotToEquip;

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

            _equipButton.InitButton();
            // The button label is the localized EQUIP text; the button is put in state 3 again on
            // each refresh.
            _equipButton.SetState(3, _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "EQUIP").ToUpper(), OnEquipGear);
            _closeButton.onClick.AddListener(OnCloseButtonClick);
            _subTitle.color = CustomColorHelper.DISABLE_GREY;
        }

        /// <summary>
        /// Closes the popup first, then dispatches the equip event carrying the soldier id and the
        /// slot set by the last RefreshAll.
        /// </summary>
        private void OnEquipGear(int a)
        {
            OnCloseButtonClick(0);
            Dispatcher.Dispatch(new SoldierModEvent(SoldierEvent.EQUIP_SOLDIER, _soldierConfig.id, _modSlotToEquip));
        }

        private void OnCloseButtonClick(int a)
        {
            _popup.currentSequence.PopView();
            _popup.currentSequence.StopSequence();
        }

        public void RefreshAll(int gearSlotToEquip)
        {
            _modSlotToEquip = gearSlotToEquip;
            _soldierConfig = _soldierModel.GetSoldierConfigById(_playerModel.selectedSoldierId);
            SoldierProgression soldierProgression = _playerModel.soldierIdToSoldierProgression[_playerModel.selectedSoldierId];
            // These copies keep the model's progression and calculated stats unchanged while the
            // preview is computed.
            SoldierProgression projectedProgression = new SoldierProgression();
            SoldierProgression.Copy(soldierProgression, projectedProgression);
            Stat projectedStat = new Stat();
            Stat.Copy(_playerModel.soldierIdToCalculatedStat[soldierProgression.soldierId], projectedStat);

            // OR sets the slot bit: slot 1 gives mask 2, turning 0 into 2. A bit that is already
            // set stays set, leaving the mask as it was.
            projectedProgression.slotEquipped |= 1 << gearSlotToEquip;
            projectedProgression.UpdateStat(projectedStat, _soldierConfig);

            List<SoldierModSlotConfig> upgradeableGear = _soldierConfig.soldierModLevelToSoldierModSlotConfig[soldierProgression.gearLevel];
            ItemConfig itemConfig = _itemModel.itemIdToItemConfig[upgradeableGear[gearSlotToEquip].gearItemId];

            _title.text = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "EQUIP").ToUpper();
            // Slots are zero-based but shown one-based, so slot 0 replaces {:SoldierGearSlot} with
            // 1.
            _subTitle.text = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "SOLDIER_GEAR_SLOT").Replace("{:SoldierGearSlot}", (gearSlotToEquip + 1).ToString()).ToUpper();
            _itemTile.SetItemTile(_loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, itemConfig.iconPath, AssetType.SPRITE) as Sprite, _playerModel.GetItemQuantity(upgradeableGear[gearSlotToEquip].gearItemId).ToString(), upgradeableGear[gearSlotToEquip].gearItemId);
            _itemName.text = itemConfig.name.ToUpper();
            // The stats widget receives the stored progression and stats as the before side and
            // the copies as the after side.
            _statsChange.PopulateStatsChange(soldierProgression, projectedProgression, _playerModel.soldierIdToCalculatedStat[soldierProgression.soldierId], projectedStat);
            _equipButton.ChangeState(3);
        }
    }
}
