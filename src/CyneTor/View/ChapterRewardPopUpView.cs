/*
 * Shows the chapter reward list as one objective tile per chapter, split between a normal tab and
 * a hard tab. Initialize gets the services and models, sets up the tab widget, and subscribes to
 * tab switches and to chapter reward claims. The popup refresh handler is bound only later, in
 * InitializationComplete. RefreshAll picks the tab that matches the selected chapter's difficulty
 * and rebuilds the tiles, while the tab handler updates _isNormalDifSelected, the tab badges and
 * the tiles. The tile buttons send either a reward pick event or a chapter selection event through
 * the dispatcher.
 */
using System.Collections.Generic;
using ValmetecLang.Model;
using ValmetecLang.Service;
using ZalroZa;
using RenleTia;
using Valmetec.View;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Type;
using CyneTor.Widget;
using UnityEngine;

namespace CyneTor.View
{
    internal class ChapterRewardPopUpView : AbstractView
    {
        [SerializeField] private ControlledByViewPopup _popup;
        [SerializeField] private TabPanelWidget _tabPanelWidget;
        [SerializeField] private ObjectiveListWidget _objectiveListWidget;
        
        private BadgeNotificationService _badgeNotificationService;
        private LoadAssetService _loadAssetService;
        private LangService _langService;
        private PlayerModel _playerModel;
        private CampaignModel _campaignModel;
        private LootTableModel _lootTableModel;
        private ItemsModel _itemsModel;

        /// <summary>
        /// Decides which ordered chapter id list RefreshRewardTiles reads. It starts on the normal
        /// list and changes only in SwitchTabe, which sets it from the widget's current tab index.
        /// </summary>
        private bool _isNormalDifSelected = true;
        /// <summary>
        /// The values are cast to int and used as tab indices, so NORMAL is tab 0 and HARD is tab
        /// 1.
        /// </summary>
        private enum TabType
        {
            NORMAL,
            HARD
        }

        public override void Initialize()
        {
            _loadAssetService = GetService<LoadAssetService>();
            _langService = GetService<LangService>();
            _badgeNotificationService = GetService<BadgeNotificationService>();

            _playerModel = WaitModel<PlayerModel>();
            _lootTableModel  = WaitModel<LootTableModel>();
            _itemsModel = WaitModel<ItemsModel>();
            _campaignModel = WaitModel<CampaignModel>();
            WaitModel<LangModel>();

            // The tabs are created and set before the switch handler is bound on the next line, so
            // these two SetTab calls happen while SwitchTabe is not yet subscribed.
            _tabPanelWidget.InitTabs();
            _tabPanelWidget.SetTab(0);
            _tabPanelWidget.SetTab(1);
            _tabPanelWidget.onTabSwitched.Bind(SwitchTabe);

            // Any chapter reward claim triggers a full rebuild through RefreshAll. The claimed
            // chapter id passed to the handler is not used.
            _playerModel.chapterRewardClaim.Bind(RefreshChapterTiles);
        }
        
        public override void InitializationComplete()
        {
            _popup.onRefresh.Bind(RefreshAll);
        }

        private void RefreshChapterTiles(uint chapterId)
        {
            RefreshAll();
        }

        public void RefreshAll()
        {
            // The selected chapter id must be a key of chapterIdToChapterConfig. Any chapter type
            // other than NORMAL falls through to the hard tab.
            if (_campaignModel.chapterIdToChapterConfig[_campaignModel.selectedChapterId].type == MissionTypeEnum.NORMAL)
            {
                _tabPanelWidget.SwitchTab((int)TabType.NORMAL);
            }
            else
            {
                _tabPanelWidget.SwitchTab((int)TabType.HARD);
            }
            // The tiles are rebuilt from whatever _isNormalDifSelected holds at this point.
            RefreshRewardTiles();
        }

        private void RefreshRewardTiles()
        {
            int rewardTilesCount = 0;
            List<Sprite> itemSprites = new List<Sprite>();
            List<int> tilesQuantity = new List<int>();
            List<uint> itemsIds = new List<uint>();

            // The tile count is the length of the ordered id list for the chosen difficulty. An
            // empty list sets no tiles.
            if (_isNormalDifSelected)
            {
                rewardTilesCount = _campaignModel.orderedNormalChapterIds.Count;
            }
            else
            {
                rewardTilesCount = _campaignModel.orderedHardChapterIds.Count;
            }

            // Tile index i is the chapter's position in the ordered list, so the tile order and
            // the displayed chapter number both follow that list.
            for (int i = 0; i < rewardTilesCount; i++)
            {
                ChapterConfig ch;
                if (_isNormalDifSelected)
                {
                    ch = _campaignModel.chapterIdToChapterConfig[_campaignModel.orderedNormalChapterIds[i]];
                }
                else
                {
                    ch = _campaignModel.chapterIdToChapterConfig[_campaignModel.orderedHardChapterIds[i]];
                }

                // The three lists are reused for every chapter and cleared here, so each
                // SetObjective call receives only the current chapter's rewards, in loot table
                // order.
                itemSprites.Clear();
                tilesQuantity.Clear();
                itemsIds.Clear();
                // The chapter id must be a key of chapterIdToLootRewards, and each reward's item
                // id must be a key of itemIdToItemConfig.
                foreach (LootReward item in _lootTableModel.chapterIdToLootRewards[ch.id])
                {
                    itemSprites.Add(_loadAssetService.LoadSpriteAsset(_itemsModel.itemIdToItemConfig[item.itemId].iconPath));
                    tilesQuantity.Add(item.maxQuantity);
                    itemsIds.Add(item.itemId);
                }

                // The header is the CHAPTER_NUMBER text with the position as two digits (i = 0
                // gives "01", i = 11 gives "12"). The target is missionsIds.Count times one less
                // than the number of MissionObjectiveEnum names; for example, 3 missions and 4
                // names give 3 × 3 = 9. A tile is locked when the unlock state is false and marked
                // claimed when its id is in chapterIdRewarded.
                _objectiveListWidget.SetObjective(i, ch.id, false,
                    _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "CHAPTER_NUMBER").Replace("{:ChapterNumber}", (i + 1).ToString("00")).ToUpper(),
                    ch.name,
                    null,
                    _playerModel.chapterIdToObjectivesCount[ch.id],
                    ch.missionsIds.Count * (System.Enum.GetNames(typeof(MissionObjectiveEnum)).Length - 1),
                    !_playerModel.chapterIdToUnlockState[ch.id],
                    0,
                    _playerModel.chapterIdRewarded.Contains(ch.id),
                    itemSprites,
                    tilesQuantity,
                    itemsIds,
                    0,
                    0,
                    CollectReward,
                    GoToChapter,
                    true,
                    ObjectiveTypeEnum.Chapter,
                    _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "CLAIM"),
                    _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "GO"),
                    _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "PLAYER_LEVEL_REQUIREMENT"));
            }
        }

        private void SwitchTabe(int tabNumber)
        {
            // The tabNumber argument is not read. The selection comes from the widget's current
            // tab index, and any index other than NORMAL counts as hard.
            _isNormalDifSelected = (_tabPanelWidget.GetCurrentTabIndex() == (int)TabType.NORMAL);
            if (_isNormalDifSelected)
            {
                // The tab being viewed loses its badge. The other tab shows a badge only if one of
                // its chapters is complete but not yet rewarded.
                _badgeNotificationService.DisplayBadgeNotification(_tabPanelWidget.GetTabButton((int)TabType.NORMAL), false);
                _badgeNotificationService.DisplayBadgeNotification(_tabPanelWidget.GetTabButton((int)TabType.HARD), HasChapterRewardCollectable(_campaignModel.orderedHardChapterIds));
            }
            else
            {
                _badgeNotificationService.DisplayBadgeNotification(_tabPanelWidget.GetTabButton((int)TabType.HARD), false);
                _badgeNotificationService.DisplayBadgeNotification(_tabPanelWidget.GetTabButton((int)TabType.NORMAL), HasChapterRewardCollectable(_campaignModel.orderedNormalChapterIds));
            }
            RefreshRewardTiles();
        }

        private bool HasChapterRewardCollectable(List<uint> chapterList)
        {
            // Returns true at the first chapter that is complete and not in chapterIdRewarded, and
            // false for an empty list. Every id in the list must be a key of
            // chapterIdToChapterConfig.
            bool HasChapterRewardToClaim = false;
            foreach (uint chapterId in chapterList)
            {
                if (_playerModel.IsChapterComplete(_campaignModel.chapterIdToChapterConfig[chapterId]) && !_playerModel.chapterIdRewarded.Contains(chapterId))
                {
                    HasChapterRewardToClaim = true;
                    break;
                }
            }
            return HasChapterRewardToClaim;
        }
        private void CollectReward(uint ChapterId)
        {
            // This method only dispatches PICK_CHAPTER_REWARD. The view redraws through its
            // chapterRewardClaim binding, not from here.
            Dispatcher.Dispatch(new CampaignEvent(CampaignEvent.PICK_CHAPTER_REWARD, ChapterId));
        }

        private void GoToChapter(uint ChapterId)
        {
            // The selection is dispatched before ClosePopup, so the chapter choice is sent while
            // the popup is still open.
            Dispatcher.Dispatch(new SelectChapterEvent(SelectChapterEvent.SELECT_CHAPTER, ChapterId, true));
            _popup.ClosePopup(0);
        }
    }
}
