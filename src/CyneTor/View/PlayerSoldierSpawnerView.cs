/*
 * Spawns the player's blue-team soldiers from the soldiers and stats picked in the battle model.
 * Trait buffs take into account the leader of the tactic for the selected game mode. In event
 * mode, gating buffs are added to the same map before spawning. The view can also pause AI
 * environment 0 after a short delay.
 */
using System.Collections;
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Type;
using UnityEngine;

namespace CyneTor.View
{
    public class PlayerSoldierSpawnerView : SoldierSpawnerView
    {
        public PlayerSoldierSpawnerView()
        {
        }
        
        public override void Initialize()
        {
            base.Initialize();

            _team = TeamHelper.BLUE;
        }

        public void PauseEnvironment()
        {
            StartCoroutine(WaitAndPauseEnvironment());
        }

        private IEnumerator WaitAndPauseEnvironment()
        {
            // WaitForSeconds uses scaled time. The pause itself is stamped with real time since
            // startup.
            yield return new WaitForSeconds(0.5f);
            EnvironmentManager.instance.GetEnvironment(0).Pause(Time.realtimeSinceStartup);
        }

        protected override void ReadyToSpawnHandler()
        {
            List<SoldierProgression> soldierProgressions = _battleModel.pickedSoldierProgressions;
            // The leader comes from the tactic stored for the currently selected game mode.
            uint leaderId = _playerModel.gameModeToPlayerTactic[_playerModel.selectedGameModeEnum].leaderSoldierId;
            Dictionary<uint, List<Buff>> soldierIdToBuffs = GetSoldierIdToTraitBuffs(soldierProgressions, leaderId);

            if (_playerModel.selectedGameModeEnum == GameModeEnum.EVENT)
            {
                // This fills the soldierIdToBuffs map in place, so it must run before
                // SpawnTeamSoldiers receives that map.
                AddGatingBuffsToSoldiedIdToBuffs(soldierProgressions, soldierIdToBuffs);
            }

            // Unlike the enemy spawner, no percentage-buff list is passed here.
            SpawnTeamSoldiers(soldierProgressions, soldierIdToBuffs, _battleModel.pickedSoldierStats);
        }
    }
}
