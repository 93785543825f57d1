/*
 * Configures the hub context with one item-locator model and no services. The rest maps soldier,
 * team-picking, sorting and filtering, campaign, event-mode, objective, item and store event keys
 * to their controllers. Each key name appears only once in the controller method. A dispatched key
 * therefore reaches one handler from this extension, and a new hub action needs its own key and
 * its own line.
 */
using RenleTia;

using CyneTor.Controller;
using CyneTor.Event;
using CyneTor.Model;

namespace CyneTor.Extension
{
	public class HubExtension : AbstractContextExtension
	{

		public override void BindExtensionModels()
		{
			BindModel< ItemLocatorModel >();
		}

		public override void BindExtensionControllers()
		{
			BindController< SelectSoldierController>( SoldierEvent.SELECT_SOLDIER);
			BindController< PickTeamController >( PickTeamEvent.PICK_TEAM );
			BindController< PickOrderController >( PickOrderEvent.PICK_ORDERS );
			BindController< PickLeaderController >( PickLeaderEvent.PICK_LEADER );

			// Each soldier action has its own SoldierEvent constant: training, unlocking, rank and
			// mod upgrades, equipping, the two info queries, and marking the popup read. Reusing a
			// constant here would route two actions to whichever controllers share it.
			BindController< TrainSoldierController>( SoldierEvent.TRAIN_SOLDIER);
			BindController< UnlockSoldierController>( SoldierEvent.UNLOCK_SOLDIER);
			BindController< UpgradeSoldierRankController>( SoldierEvent.UPGRADE_SOLDIER_RANK);
			BindController< EquipSoldierModController>( SoldierEvent.EQUIP_SOLDIER);
			BindController< UpgradeSoldierModController>( SoldierEvent.UPGRADE_SOLDIER_MOD);
			BindController< GetSoldierTrainingInfoController>( SoldierEvent.TRAINING_INFO);
			BindController< GetSoldiersTrainableInfoController>( SoldierEvent.TRAINABLE_INFO);
			BindController< MarkNewAvailableSoldierPopupAsReadController>( SoldierEvent.MARK_POPUP_AS_READ);

			// Sorting and filtering come in pairs, one for the pick-team list and one for the
			// collection list. A change to how soldiers are ordered or filtered may need matching
			// edits in both controllers of a pair.
			BindController< SortPlayerSoldierPickTeamController > ( SortPlayerSoldiersEvent.SORT_PICK_TEAM );
			BindController< SortPlayerSoldierCollectionController > ( SortPlayerSoldiersEvent.SORT_COLLECTION );
			BindController< FilterSoldierPickTeamController > ( FilterPlayerSoldiersEvent.FILTER_PICK_TEAM );
			BindController< FilterPlayerSoldierCollectionController > ( FilterPlayerSoldiersEvent.FILTER_COLLECTION );

			// The campaign and event-mode blocks mirror each other: simulate, update progression,
			// target mission and reset target mission. They use separate event classes and
			// separate controllers, so a change to one mode's flow does not reach the other.
			BindController< UpdateChapterController>( CampaignEvent.UPDATE_CHAPTER);
			BindController< UpdateMissionController>( CampaignEvent.UPDATE_MISSION);
			BindController< SimulateController>( CampaignEvent.SIMULATE_MISSION);
			BindController< TargetMissionController>( CampaignEvent.TARGET_MISSION );
			BindController< ResetTargetMissionController>( CampaignEvent.RESET_TARGET_MISSION);
			BindController<ResetMissionProgressionAnimationController>(CampaignEvent.RESET_PROGRESSION_ANIMATION);
			BindController< UpdateProgressionController>( CampaignEvent.UPDATE_PROGRESSION );
			BindController< ResetMissionDailyCompletionController >( CampaignEvent.RESET_MISSION_DAILY_COMPLETION );
			BindController< PickChapterRewardController >( CampaignEvent.PICK_CHAPTER_REWARD );
			BindController< SelectChapterController >( SelectChapterEvent.SELECT_CHAPTER );

			BindController< SelectEventController >( EventEvent.SELECT_EVENT );
			BindController< SelectEventMissionController >( EventEvent.SELECT_MISSION );
			BindController< SimulateEventController >( EventEvent.SIMULATE_MISSION );
			BindController< UpdateEventProgressionController >( EventEvent.UPDATE_PROGRESSION );
			BindController< GetEventInfoController >( EventEvent.EVENT_INFO );
			BindController< EventTargetMissionController>( EventEvent.TARGET_MISSION );
			BindController< ResetEventTargetMissionController>( EventEvent.RESET_TARGET_MISSION);

			// BUY_QUICK_ITEM is keyed on ItemEvent while BUY_ITEM is keyed on StoreEvent. The two
			// purchase paths are dispatched with different event classes and handled by different
			// controllers.
			BindController< GetObjectiveInfoController >( ObjectiveEvent.OBJECTIVE_INFO );
			BindController< ClaimObjectiveController >( ObjectiveEvent.CLAIM );
			BindController< GetFindItemInfoController >( ItemEvent.FIND_ITEM );
			BindController< ResetFindItemController >( ItemEvent.RESET_FIND_ITEM );
			BindController< BuyQuickItemController>( ItemEvent.BUY_QUICK_ITEM );
			BindController< BuyItemController >( StoreEvent.BUY_ITEM );
			BindController< SelectStoreItemController >( StoreEvent.SELECT_ITEM );
		}

		public override void BindExtensionServices()
		{ }
	}
}
