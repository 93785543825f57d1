/*
 * Prepares the battle model for a new mission. Execute clears the previous battle's logs, recaps
 * and picked lists. It then refills the picked soldier progressions and stats from the player's
 * troop for the selected game mode. In campaign mode it adds a configured extra ally, and for
 * campaign and event missions it charges the entry price. The two picked lists are filled in step,
 * so index i of each describes the same soldier.
 */
using System.Collections.Generic;
using RenleTia;
using Valmetec.Controller;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Type;

namespace CyneTor.Controller {
    public class BattleInitializationController : AbstractController {
        private BattleModel _battleModel;
        private CampaignModel _campaignModel;
        private PlayerModel _playerModel;
        private SoldiersModel _soldiersModel;
        private EventModel _eventModel;
        private GameLoggerModel _gameLoggerModel;

        public BattleInitializationController() {
        }

        public override void CreationComplete() {
            _battleModel = GetModel<BattleModel>();
            _campaignModel = GetModel<CampaignModel>();
            _playerModel = GetModel<PlayerModel>();
            _soldiersModel = GetModel<SoldiersModel>();
            _eventModel = GetModel<EventModel>();
            _gameLoggerModel = GetModel<GameLoggerModel>();
        }

        public override void Execute() {
            _gameLoggerModel.data.Clear();

            _battleModel.giveUp = false;
            _battleModel.agentIdToSpawnIndex.Clear();
            // Recaps are cleared only when the allies list exists; the enemies list and the MVP
            // are reset under the same check.
            if(_battleModel.alliesCharacterRecaps != null) {
                _battleModel.alliesCharacterRecaps.Clear();
                _battleModel.enemiesCharacterRecaps.Clear();
                _battleModel.mvpCharacterRecap = null;
            }
            _battleModel.agentNameToSoldierSaveData.Clear();
            _battleModel.pickedSoldierProgressions.Clear();
            _battleModel.pickedSoldierStats.Clear();

            List<uint> ids = _playerModel.GetTroopByGameMode(_playerModel.selectedGameModeEnum);
            ids.RemoveAll(i => i < 0);
            for (var i = 0; i < ids.Count; i++) {
                // Looks up each troop id in both player maps and appends the progression and the
                // stat together, keeping the two lists aligned.
                _battleModel.pickedSoldierProgressions.Add(_playerModel.soldierIdToSoldierProgression[ids[i]]);
                _battleModel.pickedSoldierStats.Add(_playerModel.soldierIdToCalculatedStat[ids[i]]);
            }

            // An extraAlly of zero means no extra soldier; a positive value is a loadout id whose
            // soldier is appended after the troop.
            if (_playerModel.selectedGameModeEnum == GameModeEnum.CAMPAIGN && _campaignModel.currentMissionConfig.extraAlly > 0) {
                var missionConfig = _campaignModel.currentMissionConfig;
                var soldierLoadoutConfig = _battleModel.soldierLoadoutIdToConfig[missionConfig.extraAlly];
                var soldierConfig = _soldiersModel.GetSoldierConfigById(soldierLoadoutConfig.soldierProgression.soldierId);
                var soldierProgression = soldierLoadoutConfig.soldierProgression;
                _battleModel.pickedSoldierProgressions.Add(soldierProgression);

                // The extra ally's stat is built from the soldier config's raw stat and then
                // updated by the loadout's progression, instead of being read from the player's
                // calculated stats.
                Stat tmpStat = new Stat(soldierConfig.rawStat);
                soldierProgression.UpdateStat(tmpStat, soldierConfig);
                _battleModel.pickedSoldierStats.Add(tmpStat);
            }

            // Campaign and event missions pay their entry price from the player's items; other
            // modes pay nothing here.
            if (_playerModel.selectedGameModeEnum == GameModeEnum.CAMPAIGN) {
                var missionConfig = _campaignModel.currentMissionConfig;
                _playerModel.RemoveItems(missionConfig.entryPrice.itemId, missionConfig.entryPrice.amount);
            } else if (_playerModel.selectedGameModeEnum == GameModeEnum.EVENT) {
                var eventConfig = _eventModel.currentConfig;
                var missionConfig = _eventModel.currentMissionConfig;
                _playerModel.RemoveItems(missionConfig.entryPrice.itemId, missionConfig.entryPrice.amount);
                // Event missions also add one to the daily try count for the current mission.
                _playerModel.missionIdToDailyTry[_eventModel.currentMissionConfig.missionId]++;
            }
        }

        public override void Reset() {
        }
    }
}
