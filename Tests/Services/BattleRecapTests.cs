/*
 * Builds a battle by hand. The game starts, mission 5101 of chapter 5001 is picked and
 * initialised, and an environment holding a Blue and a Red team is created. Soldier agents are
 * then made from GameObjects. Hits and heals go straight to the health modules, and Fight runs the
 * wave for a number of 60 fps frames before ending it. The tests then read the logger model's
 * classified entries and the battle model's recaps, MVP and objectives. _battle is set by
 * StartBattle and read by Fight and the tests.
 */
using System.Collections.Generic;
using System.IO;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Type;
using Fentanor.AI.Controller;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.Type;
using UnityEngine;
using Xunit;

namespace Tests.Services
{
    /// <summary>The observers log the soldiers' modules; the recap service sums the logs up when the battle ends.</summary>
    public class BattleRecapTests : ServiceTest
    {
        private BattleModel _battle;

        /// <summary>The game in the HUB, mission 1-1 picked and its battle initialised, the battle scene's environment.</summary>
        private void StartBattle()
        {
            StartGame();
            _battle = Model<BattleModel>();
            Dispatch(new CampaignEvent(CampaignEvent.UPDATE_CHAPTER, 5001));
            Dispatch(new CampaignEvent(CampaignEvent.UPDATE_MISSION, 5101));
            Dispatch(new BattleEvent(BattleEvent.INITIALIZE_BATTLE));
            // The GameObject is inactive while the controller is added and its teams are set, so
            // Unity's Awake and OnEnable on the controller only run once both teams exist.
            var go = new GameObject("Environment");
            go.SetActive(false);
            var controller = go.AddComponent<EnvironmentController>();
            controller.teams = new List<Team> { new Team(TeamHelper.BLUE), new Team(TeamHelper.RED) };
            go.SetActive(true);
        }

        /// <summary>A soldier agent of a team (1 Blue, 2 Red) with the modules that the soldier's creation adds and its config on the blackboard (none for id 0, as a sentry).</summary>
        private static Agent Soldier(uint soldierId, int team)
        {
            // The same inactive set-up lets modules and teamIndex be set before activation. One
            // engine step then runs before controller.agent is read.
            var go = new GameObject("Soldier" + soldierId);
            go.SetActive(false);
            var controller = go.AddComponent<AgentController>();
            controller.modules = AgentController.ModulesEnum.Body | AgentController.ModulesEnum.Blackboard;
            controller.teamIndex = team;
            go.SetActive(true);
            EngineLoop.Step();
            Agent agent = controller.agent;
            agent.AddModule(new HealthModule(100f));
            agent.AddModule(new StatusModule());
            agent.AddModule(new ArchetypeModule(new Archetype()));
            // Id 0 gets no SOLDIER entry on the blackboard, so this agent has no soldier config.
            if (soldierId != 0) agent.GetModule<BlackboardModule>().Set(BlackboardHelper.SOLDIER, Model<SoldiersModel>().soldierConfigs[soldierId]);
            return agent;
        }

        private static void Hit(Agent target, Agent origin, float delta)
        {
            // A negative delta is damage and a positive one a heal, both credited to origin's id
            // and team name. Hit(ranger, medic, 20f) is what gives Sam 20 heal.
            target.GetModule<HealthModule>().DeltaHealth(delta, origin.id, origin.team.name);
        }

        /// <summary>Runs the wave for the seconds given and ends the battle as the battle states do.</summary>
        private void Fight(float seconds, bool won)
        {
            _battle.ChangeBattleState(new BattleRunningBattleState());
            // Frames run at 60 per second, so 10 s gives 600 frames and 121 s gives 7260.
            EngineLoop.RunFrames(Mathf.RoundToInt(seconds * 60));
            // The state goes to running and then to end wave, and battleWon is set before End is
            // called with the same flag.
            _battle.ChangeBattleState(new EndWaveBattleState());
            _battle.battleWon = won;
            _battle.End(won);
        }

        [Fact]
        public void TheLoggedFightGivesTheRecapsTheMvpAndAllThreeObjectives()
        {
            StartBattle();
            Agent ranger = Soldier(101, 1), medic = Soldier(102, 1), enemy = Soldier(201, 2);
            Hit(enemy, ranger, -60f);
            Hit(ranger, enemy, -30f);
            Hit(ranger, medic, 20f);
            enemy.GetModule<StatusModule>().AddStatus(StatusEnum.STUN, 2f, ranger);
            Hit(enemy, ranger, -40f);
            enemy.GetModule<HealthModule>().Kill();
            Fight(10f, true);

            DataClassifier<IEntry> logs = Model<GameLoggerModel>().data;
            Assert.Equal(3, logs.ClassedData(LoggerClassifierMask.SOLDIER_CONFIG).Count);
            // The four health changes are the two hits on the enemy, the hit on the ranger and the
            // medic's heal. The stun and the kill give one entry each.
            Assert.Equal(4, logs.ClassedData(LoggerClassifierMask.HEALTH_CHANGE).Count);
            Assert.Equal((1, 1), (logs.ClassedData(LoggerClassifierMask.STATUS).Count, logs.ClassedData(LoggerClassifierMask.KILL).Count));
            Assert.Equal((4, 5), (logs.ClassedData(LoggerClassifierMask.BLUE).Count, logs.ClassedData(LoggerClassifierMask.RED).Count));
            CharacterRecap alex = _battle.alliesCharacterRecaps.Find(recap => recap.soldierConfig.id == 101);
            CharacterRecap sam = _battle.alliesCharacterRecaps.Find(recap => recap.soldierConfig.id == 102);
            // Alex deals 60 + 40 = 100 damage over the 10 s fight, which puts damagePerSecond at
            // about 10.
            Assert.Equal((100f, 30f, 1, 2f), (alex.damage, alex.damageTaken, alex.kill, alex.ccAppliedDuration));
            Assert.Equal(20f, sam.heal);
            Assert.InRange(alex.damagePerSecond, 9.9f, 10.1f);
            Assert.True(_battle.enemiesCharacterRecaps[0].isDead);
            // Alex: 2 allies × 4, less 1 for healing less than Sam, plus 5 for the victory; Sam: less 3
            Assert.Same(alex, _battle.mvpCharacterRecap);
            // Following the comment above, Alex scores 2 × 4 − 1 + 5 = 12 and Sam 2 × 4 + 5 − 3 =
            // 10, so Alex is the MVP.
            Assert.Equal((12, 10), (alex.mvpPoints, sam.mvpPoints));
            Assert.True(alex.isMvp);
            Assert.Equal(7, _battle.missionObjective);

            // the debug dump: the logs as JSON, the soldiers named by their configs
            string path = Service<ObserverService>().DumpLogs("recap");
            Newtonsoft.Json.Linq.JArray dumped = (Newtonsoft.Json.Linq.JArray)Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(path))[LogHelper.ROOT];
            File.Delete(path);
            Assert.Equal(6, dumped.Count);
            // The first entry uses the config names GruntEnemy and RangerAlex, not the GameObject
            // names Soldier201 and Soldier101.
            Assert.Equal(("GruntEnemy", "RangerAlex", 32), ((string)dumped[0]["agentName"], (string)dumped[0]["targetName"], (int)dumped[0]["action"]));
        }

        [Fact]
        public void ADeadAllyOrALateEndLosesItsObjectiveAndADefeatLosesThemAll()
        {
            StartBattle();
            Agent ranger = Soldier(101, 1), medic = Soldier(102, 1), enemy = Soldier(201, 2);
            Hit(medic, enemy, -100f);
            medic.GetModule<HealthModule>().Kill();
            // The medic dies and the fight lasts 121 s, so only MISSION_COMPLETE is left. The
            // enemy's recap is the one credited with the kill.
            Fight(121f, true);
            Assert.Equal((int)MissionObjectiveEnum.MISSION_COMPLETE, _battle.missionObjective);
            Assert.Same(_battle.enemiesCharacterRecaps[0], _battle.enemiesCharacterRecaps.Find(recap => recap.kill == 1));

            // The second Fight reuses the same battle and ends it lost, which brings the objective
            // to 0.
            Fight(1f, false);
            Assert.Equal(0, _battle.missionObjective);
        }

        [Fact]
        public void AUnitWithoutRecapHitAndKilledCountsForItsAttackerOnly()
        {
            StartBattle();
            // The sentry, id 0, has no config, yet damaging and killing it still adds 50 damage
            // and 1 kill to Alex's recap.
            Agent ranger = Soldier(101, 1), enemy = Soldier(201, 2), sentry = Soldier(0, 2);
            Hit(sentry, ranger, -50f);
            sentry.GetModule<HealthModule>().Kill();
            Fight(10f, true);
            CharacterRecap alex = _battle.alliesCharacterRecaps.Find(recap => recap.soldierConfig.id == 101);
            Assert.Equal((50f, 1), (alex.damage, alex.kill));
        }
    }
}
