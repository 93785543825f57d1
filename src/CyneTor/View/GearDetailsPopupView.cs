/*
 * Lists the stat changes that toggling one gear slot of the selected soldier would cause, next to
 * that gear's icon, owned quantity and name. RefreshAll, bound to the popup's refresh signal,
 * copies the soldier's progression and calculated stats, flips the slot bit in the copy,
 * recomputes stats on it and spawns one line widget per stat that differs. The spawned lines stay
 * in _statChangeLines until the close button destroys them.
 */
using ZalroZa;
using ValmetecLang.Model;
using ValmetecLang.Service;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Tool;
using CyneTor.Type;
using CyneTor.Widget;
using System.Collections.Generic;
using UnityEngine;

namespace CyneTor.View
{
    public class GearDetailsPopupView : Valmetec.View.AbstractView
    {
        [SerializeField]
        private CustomText _title;
        [SerializeField]
        private CustomText _itemName;
        [SerializeField]
        private ItemTileWidget _itemTile;
        [SerializeField]
        private SF_BasicButton _closeButton;
        [SerializeField]
        private GearEquipConfirmPopup _popup;
        [SerializeField]
        private StatUpgradeLineWidget _statChangeLinePrefab;
        [SerializeField]
        private Transform _statChangeListTransform;

        private LoadAssetService _loadAssetService;
        private LangService _langService;
        private PlayerModel _playerModel;
        private ItemsModel _itemModel;
        private SoldiersModel _soldierModel;
        private SoldierConfig _soldierConfig;
        /// <summary>
        /// Line widgets spawned by RefreshAll; only OnCloseButtonClick destroys and clears them.
        /// </summary>
        private List<StatUpgradeLineWidget> _statChangeLines = new List<StatUpgradeLineWidget>();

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
            _closeButton.onClick.AddListener(OnCloseButtonClick);
        }

        /// <summary>
        /// Destroying the spawned lines here keeps the next RefreshAll from adding to leftovers,
        /// since that method indexes the list from zero.
        /// </summary>
        private void OnCloseButtonClick(int a)
        {
            _popup.currentSequence.PopView();
            _popup.currentSequence.StopSequence();

            for (int i = 0; i < _statChangeLines.Count; i++)
            {
                Destroy(_statChangeLines[i].gameObject);
            }

            _statChangeLines.Clear();
        }

        public void RefreshAll(int gearSlot)
        {
            _soldierConfig = _soldierModel.GetSoldierConfigById(_playerModel.selectedSoldierId);
            SoldierProgression soldierProgression = _playerModel.soldierIdToSoldierProgression[_playerModel.selectedSoldierId];
            // Gear slot configs for the soldier's current gear level; gearSlot indexes this list
            // and also picks the bit in slotEquipped.
            List<SoldierModSlotConfig> upgradeablegear = _soldierConfig.soldierModLevelToSoldierModSlotConfig[soldierProgression.gearLevel];
            ItemConfig equipGear = _itemModel.itemIdToItemConfig[upgradeablegear[gearSlot].gearItemId];

            bool isEquipped = soldierProgression.IsSlotEquipped(gearSlot);

            // Edits go to these fresh copies, so the soldier's stored progression and calculated
            // stats are left as they are while the preview is computed.
            SoldierProgression projectedProgression = new SoldierProgression();
            SoldierProgression.Copy(soldierProgression, projectedProgression);
            Stat projectedStat = new Stat();
            Stat currentStat = _playerModel.soldierIdToCalculatedStat[soldierProgression.soldierId];
            Stat.Copy(currentStat, projectedStat);

            // Flips the slot bit. For gearSlot 2 the mask is 4: an equipped mask of 5 becomes 1
            // through XOR, and an unequipped mask of 1 becomes 5 through OR.
            if (isEquipped)
            {
                projectedProgression.slotEquipped ^= 1 << gearSlot;
            }
            else
            {
                projectedProgression.slotEquipped |= 1 << gearSlot;
            }
            projectedProgression.UpdateStat(projectedStat, _soldierConfig);

            int index = 0;
            // STAT_ID_TO_PARENT_STAT_ID.Count serves as the number of stat ids; only stats whose
            // preview value differs from the current one get a line.
            for (int i = 0; i < Stat.STAT_ID_TO_PARENT_STAT_ID.Count; i++)
            {
                if (projectedStat.stats[i] != currentStat.stats[i])
                {
                    // index counts the lines added in this call, so it matches list positions only
                    // while the list started empty.
                    _statChangeLines.Add(Instantiate(_statChangeLinePrefab));
                    _statChangeLines[index].transform.SetParent(_statChangeListTransform);

                    // Arguments are swapped by case so the first value is always the stat without
                    // this gear and the second the stat with it; when the gear is equipped, the
                    // preview is the one with it removed.
                    if (isEquipped)
                    {
                        _statChangeLines[index].SetStatLine(projectedStat.stats[i], currentStat.stats[i], _soldierModel.statIdToStatDescription[i].nameKey);
                    }
                    else
                    {
                        _statChangeLines[index].SetStatLine(currentStat.stats[i], projectedStat.stats[i], _soldierModel.statIdToStatDescription[i].nameKey);
                    }

                    index++;
                }
            }

            _title.text = _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "TITLE_GEAR_DETAILS").ToUpper();
            // The tile shows the gear icon from the UI bundle and, as text, the player's owned
            // quantity of that gear item.
            _itemTile.SetItemTile(_loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, equipGear.iconPath, AssetType.SPRITE) as Sprite, _playerModel.GetItemQuantity(upgradeablegear[gearSlot].gearItemId).ToString(), upgradeablegear[gearSlot].gearItemId);
            _itemName.text = equipGear.name.ToUpper();
        }
    }
}
