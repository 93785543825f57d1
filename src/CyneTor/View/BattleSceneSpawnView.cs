/*
 * Drives the scene side of a battle from its state changes. On ARENA_SETUP it enters the arena of
 * the current mission and asks for the arena scene and the battle template scene to be loaded. On
 * BATTLE_END it waits for the mission to be synchronised, sends the play request for the mode and
 * unloads the template scene. Once synchronised, ServerSync goes back to the hub if the player
 * gave up. Otherwise it may update progression and then moves to the battle result state.
 */
namespace CyneTor.View
{
	using Valmetec.Event;
	using Valmetec.View;

	using ValmetecHistory.Event;
	using ValmetecHistory.Model;
	using CyneTor.Enum;
	using CyneTor.Event;
	using CyneTor.Helper;
	using CyneTor.Model;
	using CyneTor.Type.Enum;

	public class BattleSceneSpawnView : AbstractView
	{
		private ArenaModel _arenaModel;
		private BattleModel _battleModel;
		private SceneModel _sceneModel;
		private CampaignModel _campaignModel;
		private EventModel _eventModel;
		private PlayerModel _playerModel;

		public BattleSceneSpawnView() { }

		public override void Initialize()
		{
			_arenaModel = WaitModel<ArenaModel>();
			_battleModel = WaitModel<BattleModel>();
			_campaignModel = WaitModel<CampaignModel>();
			_eventModel = WaitModel<EventModel>();
			_playerModel = WaitModel<PlayerModel>();
			_sceneModel = GetModel<SceneModel>();
		}

		public override void InitializationComplete()
		{
			_battleModel.battleStateChanged.Bind(OnBattleStateChanged);
			// Applies the state that is current now, so setup is not missed if ARENA_SETUP was
			// reached before this binding.
			OnBattleStateChanged(_battleModel.battleState);
		}

		private void OnBattleStateChanged(BattleStateEnum state)
		{
			if(state == BattleStateEnum.ARENA_SETUP)
			{
				SetupArena();
			}
			else if(state == BattleStateEnum.BATTLE_END)
			{
				GameOver(_battleModel.battleWon);
			}
		}

		private void SetupArena()
		{
			// Campaign and tutorial both use the campaign mission config; any other mode is
			// handled as an event.
			if(_playerModel.selectedGameModeEnum == GameModeEnum.CAMPAIGN || _playerModel.selectedGameModeEnum == GameModeEnum.TUTORIAL)
			{
				_arenaModel.EnterArena(_campaignModel.currentMissionConfig.arenaId);
			}
			else //EVENT
			{
				_arenaModel.EnterArena(_eventModel.currentMissionConfig.arenaId);
			}
			// Scene names from the arena and battle configs are turned into scene enums through
			// the helper's lookup before the load events go out.
			Dispatcher.Dispatch(new LoadingSceneEvent(LoadingSceneEvent.LOAD_BATTLE_SCENE, SceneHelper.SCENE_NAME_TO_SCENE_ENUM[_arenaModel.currentArena.scene]));
			Dispatcher.Dispatch(new LoadingSceneEvent(LoadingSceneEvent.LOAD_BATTLE_TEMPLATE_SCENE, SceneHelper.SCENE_NAME_TO_SCENE_ENUM[_battleModel.currentConfig.templateSceneName]));
		}

		private void GameOver(bool win)
		{
			// Bound before the network request is dispatched, so a synchronisation signalled while
			// that request is handled still reaches ServerSync.
			_battleModel.missionSynchronised.Bind(ServerSync);
			if(_playerModel.selectedGameModeEnum == GameModeEnum.CAMPAIGN || _playerModel.selectedGameModeEnum == GameModeEnum.TUTORIAL)
			{
				Dispatcher.Dispatch(new NetworkEvent(NetworkEvent.MISSION_PLAY));
			}
			else //EVENT
			{
				Dispatcher.Dispatch(new NetworkEvent(NetworkEvent.EVENT_PLAY));
			}
			Dispatcher.Dispatch(new LoadingSceneEvent(LoadingSceneEvent.UNLOAD_SCENE, _sceneModel.lastTemplateSceneEnum));
		}

		private void ServerSync()
		{
			// Unbinds itself, so each BATTLE_END leads to only one handling of the sync.
			_battleModel.missionSynchronised.Unbind(ServerSync);
			if(_battleModel.giveUp)
			{
				Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.RESTORE_STATE, (int)ApplicationStateEnum.HUB));
			}
			else
			{
				// Progression is sent only outside the tutorial and only for a positive objective.
				// For example, an objective of 0 goes straight to the result state with no
				// progression event.
				if(_playerModel.selectedGameModeEnum != GameModeEnum.TUTORIAL && _battleModel.missionObjective > 0)
				{
					if(_playerModel.selectedGameModeEnum == GameModeEnum.CAMPAIGN)
					{
						Dispatcher.Dispatch(new CampaignProgressionEvent(CampaignEvent.UPDATE_PROGRESSION, _battleModel.missionObjective));
					}
					else //EVENT
					{
						Dispatcher.Dispatch(new EventProgressionEvent(EventEvent.UPDATE_PROGRESSION, _battleModel.missionObjective));
					}
				}
				Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.BATTLE_RESULT));
			}
		}

	}
}
