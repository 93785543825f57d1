/*
 * Wires the battle context together. It binds one reward model and one pause service, and maps
 * battle, wave-screen, agent, order, network-mission, cover, spawn and canvas event keys to the
 * controller types that handle them. No game logic runs here; each binding only pairs an event key
 * with a controller type. Adding a battle reaction therefore means writing its controller and
 * adding one binding line in this method.
 */
using RenleTia;
using CyneTor.Service;
using CyneTor.Controller;
using CyneTor.Event;
using CyneTor.Model;

namespace CyneTor.Extension
{
	public class BattleExtension : AbstractContextExtension
    {
        public override void BindExtensionModels()
		{
            BindModel<RewardModel>();
        }

        public override void BindExtensionControllers()
        {
            BindController<BattleInitializationController>(BattleEvent.INITIALIZE_BATTLE);
            BindController<ChangeBattleStateController>(BattleStateEvent.CHANGE_STATE);
            BindController< TroopDeathController >( BattleEvent.TROOP_IS_DEAD );
			BindController< TeamCleanedController >( BattleEvent.TEAM_CLEANED );
			BindController< SaveSoldierDataController >( BattleEvent.SAVE_SOLDIER_DATA );
            BindController<TroopReadyController>(BattleEvent.TROOP_READY);
            BindController<BattleTimedOutController>(BattleEvent.BATTLE_TIMED_OUT);
            BindController<WaveScreenEndedController>(WaveScreenEvent.WAVE_SCREEN_ENDED);
            BindController<WaveScreenShownController>(WaveScreenEvent.WAVE_SCREEN_SHOWN);
            BindController<WaveScreenHiddenController>(WaveScreenEvent.WAVE_SCREEN_HIDDEN);
            BindController<DestroyAgentController>(AgentEvent.DESTROY_AGENT);
            // AGENT_IS_DEAD is bound twice, so one agent death reaches both the dead-agent removal
            // controller and the order-cooldown controller. Nothing here fixes which of the two
            // runs first, so neither should rely on the other's result.
            BindController<RemoveDeadAgentController>(AgentEvent.AGENT_IS_DEAD);
            BindController<ReduceCooldownOrderController>(AgentEvent.AGENT_IS_DEAD);
			BindController<ShowOrderController>(OrderBoolEvent.ORDER_SHOW);
            BindController<LockOrderController>(OrderBoolEvent.ORDER_LOCK);
            BindController<ChangeOrderStateController>(OrderStateEvent.CHANGE_STATE);
            BindController<ResumeOrderOnWaveStartController>(OrderEvent.RESUME_BATTLE);
			BindController< GiveUpBattleController >( GamePauseEvent.GIVE_UP_EVENT );
			BindController< MissionPrepareController >( NetworkEvent.MISSION_PREPARE );
			BindController< MissionPlayController >( NetworkEvent.MISSION_PLAY );
			BindController< InitializeOrderSelectionController >( OrderEvent.INIT_SELECTION );
			BindController< EventMissionPrepareController >( NetworkEvent.EVENT_PREPARE );
			BindController< EventMissionPlayController >( NetworkEvent.EVENT_PLAY );
			BindController<RegisterCoverDeploymentController>(RegisterCoverEvent.REGISTER_COVER);
			BindController<RegisterSoldierSpawnIndexController>(RegisterSpawnEvent.REGISTER_SPAWN);
			// The same controller type handles both the added and the removed canvas keys, so it
			// has to tell the two apart from the event it receives.
			BindController<SoldierCanvasController>(CanvasEvent.CANVAS_ADDED);
			BindController<SoldierCanvasController>(CanvasEvent.CANVAS_REMOVED);
        }

        public override void BindExtensionServices()
        {
            BindService<BattlePauseService>();
        }
	}
}
