/*
 * Drives the daily objectives screen. Initialize gathers models and services, sets up two tabs
 * with the second locked, and binds tab switches and player level changes. InitializationComplete
 * then binds application state changes and applies the current state at once. Entering the
 * objective state shows the root, binds objective updates and dispatches a request for objective
 * info. Each update reorders the daily objectives, fills one widget row per objective and counts
 * rewards ready to claim, and those counts drive the tab badges.
 */
using System.Collections.Generic;
using System.Linq;
using ValmetecHistory.Event;
using ValmetecHistory.Model;
using ZalroZa;
using RenleTia;
using Valmetec.Event;
using Valmetec.View;
using ValmetecLang.Model;
using ValmetecLang.Service;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Type;
using CyneTor.Type.Enum;
using CyneTor.Widget;
using UnityEngine;

namespace CyneTor.View
{
    public class ObjectiveView : AbstractView
	{
		[SerializeField]
		private TabPanelWidget _tabPanelWidget;
		[SerializeField]
		private ObjectiveListWidget _objectiveListWidget;
		[SerializeField]
		private GameObject _root;

		// Models
		private ObjectiveModel _objectiveModel;
		private PlayerModel _playerModel;
		private ApplicationStateHistoryModel _applicationStateHistoryModel;
		private LootTableModel _lootTableModel;
		private ItemsModel _itemsModel;

        // Services
        private LoadAssetService _loadAssetService;
		private BadgeNotificationService _badgeNotificationService;
		private LangService _langService;

		// Misc
		private ItemLocatorModel _itemLocatorModel;
		/// <summary>
		/// These start at int.MinValue until the first objective update; a badge needs a count
		/// above 0, so no badge shows before then.
		/// </summary>
		private int _dailyObjectiveToClaimCount = int.MinValue;
		private int _achievementToClaimCount = int.MinValue;

		public override void Initialize()
		{
			// Models
			_objectiveModel = WaitModel<ObjectiveModel>();
			_playerModel = WaitModel<PlayerModel>();
			_lootTableModel = WaitModel<LootTableModel>();
			_itemsModel = WaitModel<ItemsModel>();
			_applicationStateHistoryModel = AbstractContextAccessor.GetModel<ApplicationStateHistoryModel>(this);

			// Services
			_loadAssetService = AbstractContextAccessor.GetService<LoadAssetService>(this);
			_badgeNotificationService = AbstractContextAccessor.GetService<BadgeNotificationService>(this);
			_langService = AbstractContextAccessor.GetService<LangService>(this);

			// Misc
			_itemLocatorModel = AbstractContextAccessor.GetModel<ItemLocatorModel>(this);
			WaitModel<LangModel>();

			_tabPanelWidget.InitTabs();
			_tabPanelWidget.SetTab(0, null);
			_tabPanelWidget.SetTab(1, null);
			_tabPanelWidget.LockTab(1, true);

			_tabPanelWidget.onTabSwitched.Bind(TabSwitched);

			_playerModel.playerLevelChanged.Bind(OnPlayerLevelUp);
		}

		public override void InitializationComplete()
		{
			_applicationStateHistoryModel.applicationStateChanged.Bind(ApplicationStateChangedHandler);
			// Applying the current state right away covers the case where the app is already on
			// the objective screen when initialization completes.
			ApplicationStateChangedHandler(_applicationStateHistoryModel.currentStateId);
		}

		private void ApplicationStateChangedHandler(int state)
		{
			if (state == (int)ApplicationStateEnum.OBJECTIVE)
			{
				_root.SetActive(true);
				_objectiveModel.objectiveInfoUpdated.Bind(ObjectiveInfoUpdated);
				Dispatcher.Dispatch(new ObjectiveEvent(ObjectiveEvent.OBJECTIVE_INFO));
			}
			else
			{
				// Leaving the state unbinds updates so the hidden view stops rebuilding rows;
				// HasCallback makes this a no-op when nothing was bound.
				if (_objectiveModel.objectiveInfoUpdated.HasCallback(ObjectiveInfoUpdated))
				{
					_objectiveModel.objectiveInfoUpdated.Unbind(ObjectiveInfoUpdated);
				}
				_root.SetActive(false);
			}
		}

		private void ObjectiveInfoUpdated(bool objectiveIdUpdated)
		{
			// The rows come out in this order: reached but unclaimed, in progress, locked, then
			// claimed.
			List<uint> dailySortedObjectiveIds = SortDailyObjectives(_objectiveModel.sortedDailyObjectiveIds);
			int objectiveCount = dailySortedObjectiveIds.Count();
			_dailyObjectiveToClaimCount = 0;
			_achievementToClaimCount = 0;
			for (int i = 0; i < objectiveCount ; i++)
			{
				uint objectiveId = dailySortedObjectiveIds[i];
				DailyObjectiveConfig config = (DailyObjectiveConfig)_objectiveModel.idToObjectiveConfig[objectiveId];
				// An objective with no response counts as progress 0 and not collected.
				ObjectiveResponse response =  _objectiveModel.idToObjectiveResponse.ContainsKey(objectiveId) ? _objectiveModel.idToObjectiveResponse[objectiveId] : null;
				int currentQuantity = response != null ? response.currentQuantity : 0;

				Sprite icon = _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, config.icon) as Sprite;
				bool isLocked = _playerModel.playerLevel < config.playerLevelMin;
				bool isCollected = response != null ? response.isCollected : false;

				List<LootReward> singleLootRewards = _lootTableModel.lootTableIdToLootTable[config.lootTableId].singleLootRewards;
				int singleLootRewardsCount = singleLootRewards.Count();
				List<Sprite> rewardIcons = new List<Sprite>();
				List<int> maxQuantities = new List<int>();
				List<uint> itemIds = new List<uint>();
				for (int j = 0; j < singleLootRewardsCount; j++)
				{
					LootReward lootReward = singleLootRewards[j];
					rewardIcons.Add(_loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, _itemsModel.itemIdToItemConfig[lootReward.itemId].iconPath) as Sprite);
					maxQuantities.Add(lootReward.maxQuantity);
					itemIds.Add(lootReward.itemId);
				}
				// The grand prize is the first id in the model's own order, not in the reordered
				// list, so its flag holds wherever sorting moves it. Its target is
				// allObjectiveQuantity instead of config.quantity.
				bool isGrandPrice = _objectiveModel.sortedDailyObjectiveIds[0] == objectiveId;
				int quantity = isGrandPrice ? _objectiveModel.allObjectiveQuantity : config.quantity;
				// A linkId of 0 hides the go-to button.
				bool isGoToButtonVisible = config.linkId != 0;

				// Row i follows the sorted order. The searched-item quantity is 0 when no item was
				// searched (id 0); otherwise it is read from the player's itemIdToQuantity.
				_objectiveListWidget.SetObjective(i,
												  config.id,
												  isGrandPrice,
												  config.name,
												  config.description,
												  icon,
												  currentQuantity,
												  quantity,
												  isLocked,
												  config.playerLevelMin,
												  isCollected ? true : false,
												  rewardIcons,
												  maxQuantities,
												  itemIds,
												  _itemLocatorModel.lastItemIdSearched,
												  _itemLocatorModel.lastItemIdSearched == 0U ? 0 : _playerModel.itemIdToQuantity[_itemLocatorModel.lastItemIdSearched],
												  OnClaimReward,
												  OnGoToLink,
												  isGoToButtonVisible,
                                                  ObjectiveTypeEnum.Daily,
                                                  _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "CLAIM"),
                                                  _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "GO"),
                                                  _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "PLAYER_LEVEL_REQUIREMENT"));

				// This count uses config.quantity; for example, a row at 5 of 5 that is not
				// collected adds 1 to the daily claim count.
				if (currentQuantity >= config.quantity && !isCollected)
				{
					_dailyObjectiveToClaimCount++;
				}
			}
			RefreshBadgeNotifications();
		}

		private void OnClaimReward(uint objectiveId)
		{
			Dispatcher.Dispatch(new ObjectiveClaimEvent(ObjectiveEvent.CLAIM, objectiveId));
		}

		private void OnGoToLink(uint objectiveId)
		{
			// The link id maps to an application state. When that state is mission choice,
			// linkParameter 1 targets a fixed mission and any other value resets the target, and
			// this happens before the state change is dispatched.
			if (LinkIdHelper.idToApplicationStateEnum[_objectiveModel.idToObjectiveConfig[objectiveId].linkId] == ApplicationStateEnum.PVE_MISSION_CHOICE)
			{
				if (_objectiveModel.idToObjectiveConfig[objectiveId].linkParameter == 1U)
				{
					Dispatcher.Dispatch(new CampaignEvent(CampaignEvent.TARGET_MISSION, 1091629010U));
				}
				else
				{
					Dispatcher.Dispatch(new CampaignEvent(CampaignEvent.RESET_TARGET_MISSION, 0));
				}
			}
			Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)LinkIdHelper.idToApplicationStateEnum[_objectiveModel.idToObjectiveConfig[objectiveId].linkId]));
		}

		private void TabSwitched(int tabNumber)
		{
			// Tab 0 shows the objective list, and any other tab hides it.
			_objectiveListWidget.gameObject.SetActive(tabNumber == 0);
			RefreshBadgeNotifications();
		}

		private void RefreshBadgeNotifications()
		{
			// A tab shows a badge only when it is not the current tab and has something to claim;
			// for example, on tab 1 with 2 daily rewards claimable, tab 0 shows a badge.
			_badgeNotificationService.DisplayBadgeNotification(_tabPanelWidget.GetTabButton(0), _tabPanelWidget.GetCurrentTabIndex() != 0 && _dailyObjectiveToClaimCount > 0);
			_badgeNotificationService.DisplayBadgeNotification(_tabPanelWidget.GetTabButton(1), _tabPanelWidget.GetCurrentTabIndex() != 1 && _achievementToClaimCount > 0);
		}

		/// <summary>
		/// Puts each id from the model's list into one bucket in a single pass, and the first
		/// matching rule wins. For example, a collected objective that is also level-locked goes to
		/// claimed. Within each bucket, ids keep the model's order.
		/// </summary>
		private List<uint> SortDailyObjectives(List<uint> dailyObjectiveIds)
		{
			List<uint> rerollable = new List<uint>();
			List<uint> inProgress = new List<uint>();
			List<uint> locked = new List<uint>();
			List<uint> claimed = new List<uint>();
			List<uint> objectives = new List<uint>();

			int objectiveIdsCount = _objectiveModel.sortedDailyObjectiveIds.Count;
			for (int i = 0; i < objectiveIdsCount; i++)
			{
				uint objectiveId = _objectiveModel.sortedDailyObjectiveIds[i];
				DailyObjectiveConfig config = (DailyObjectiveConfig)_objectiveModel.idToObjectiveConfig[objectiveId];
				ObjectiveResponse response =  _objectiveModel.idToObjectiveResponse.ContainsKey(objectiveId) ? _objectiveModel.idToObjectiveResponse[objectiveId] : null;
				int currentQuantity = response != null ? response.currentQuantity : 0;

				bool isLocked = _playerModel.playerLevel < config.playerLevelMin;
				bool isCollected = response != null ? response.isCollected : false;

				if (isCollected)
				{
					claimed.Add(objectiveId);
				}
				else if (isLocked)
				{
					locked.Add(objectiveId);
				}
				else if (currentQuantity >= config.quantity)
				{
					rerollable.Add(objectiveId);
				}
				else
				{
					inProgress.Add(objectiveId);
				}
			}

			objectives.AddRange(rerollable);
			objectives.AddRange(inProgress);
			objectives.AddRange(locked);
			objectives.AddRange(claimed);
			return objectives;
		}

		private void OnPlayerLevelUp(int level)
		{
			// Reaching a new level while on the objective screen sends the app to the hangar
			// state.
			if (_applicationStateHistoryModel.currentStateId == (int)ApplicationStateEnum.OBJECTIVE)
			{
				Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.HANGAR));
			}
		}
	}
}
