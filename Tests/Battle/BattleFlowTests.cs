using System.Collections.Generic;
using System.Reflection;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Type.Enum;
using CyneTor.UnityComponent;
using CyneTor.View;
using Fentanor.AI.Controller;
using Fentanor.AI.Core.Msa;
using Tests.Screens;
using UnityEngine;
using UnityEngine.SceneManagement;
using ValmetecHistory.Event;
using Xunit;

namespace Tests.Battle
{
    /// <summary>The game's battle: its state machine run by the battle scenes' views and controllers, from the HUB to the result.</summary>
    public class BattleFlowTests : ScreenTest
    {
        /// <summary>The covers of the template scene: where they stand and the way they face (blue at -x, red at +x).</summary>
        private static readonly Vector3[] COVERS = { new Vector3(-6, 0, -4), new Vector3(-6, 0, 4), new Vector3(6, 0, -4), new Vector3(6, 0, 4) };

        public BattleFlowTests()
        {
            EngineLoop.Boot();
            Random.InitState(1);
            BattleTest.RegisterPrefabs();
            // the battle scene: its environment (the teams and jobs), the views of its flow and its supervisors
            scenes[SceneHelper.BATTLE_SCENE_NAME] = new List<System.Type>
            {
                typeof(EnvironmentController), typeof(BattleSceneSpawnView), typeof(EnvironmentAgentsInstantiateView),
                typeof(PlayerSoldierSpawnerView), typeof(EnemySoldierSpawnerView), typeof(WaveScreenView)
            };
            SETUP[typeof(EnvironmentController)] = controller =>
            {
                ((EnvironmentController)controller).teams = new List<Team> { new Team("Blue"), new Team("Red") };
                ((EnvironmentController)controller).jobs = new List<Job> { new Job("Soldier"), new Job("Deployed"), new Job("Referee") };
                ((EnvironmentController)controller).terrainReference = null;
            };
            SETUP[typeof(EnvironmentAgentsInstantiateView)] = view => Set(view, "agents", new[] { Resources.Load<GameObject>("Supervisors/CoverFinder"), Resources.Load<GameObject>("Supervisors/Deployer") });
            SETUP[typeof(WaveScreenView)] = view =>
            {
                foreach (string duration in new[] { "_fadeDuration", "_screenDuration", "_endFightDuration" }) Set(view, duration, 0.5f);
            };
            SceneManager.sceneLoaded += (scene, mode) => BuildBattleScene(scene.name);
        }

        private static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>The audio sources of the battle scene, and the covers and cover spawner of the template scene.</summary>
        private static void BuildBattleScene(string scene)
        {
            if (scene == SceneHelper.BATTLE_SCENE_NAME) BattleTest.AddAudioSources();
            if (scene != SceneHelper.TEMPLATE_01) return;
            var root = new GameObject(scene);
            root.SetActive(false);
            var covers = new List<CoverMonoBehaviour>();
            for (int i = 0; i < COVERS.Length; i++)
            {
                GameObject cover = Object.Instantiate(Resources.Load<GameObject>("Covers/Cover"), COVERS[i], Quaternion.Euler(0, COVERS[i].x < 0 ? 90 : -90, 0), root.transform);
                cover.GetComponent<CyneTor.AI.PostInitController.CoverPostSmartObjectCreationController>().coverIndex = i;
                CoverMonoBehaviour placeholder = cover.AddComponent<CoverMonoBehaviour>();
                placeholder.size = CoverEnum.CASE_1x1;
                covers.Add(placeholder);
            }
            var spawner = new GameObject("CoverSpawnerView");
            spawner.transform.SetParent(root.transform);
            Set(spawner.AddComponent<CoverSpawnerView>(), "_covers", covers);
            root.SetActive(true);
        }

        [Fact]
        public void ABattleRunsItsWavesToItsEndAndTheResultReachesTheServer()
        {
            StartToHub();
            BattleModel battle = Model<BattleModel>();
            var states = new List<string>();
            battle.battleStateChanged.Bind(value =>
            {
                Environment environment = EnvironmentManager.instance.GetEnvironment(0);
                // the covers of the template with their art, then the troops of the wave: the player's team and the wave's loadouts
                if (value == BattleStateEnum.SOLDIER_SETUP) states.Add(value + " " + environment.GetSmartObjectsByLayer("Cover").FindAll(cover => cover.actor.transform.childCount == 1).Count);
                else states.Add(value == BattleStateEnum.BATTLE_RUNNING ? value + " " + environment.GetTeamByName("Blue").agents.Count + "/" + environment.GetTeamByName("Red").agents.Count : value.ToString());
            });
            var results = new List<bool>();
            battle.preGameOver.Bind(results.Add);
            bool synchronised = false;
            battle.missionSynchronised.Bind(() => synchronised = true);

            // the mission chosen in the campaign's mission choice, then the team and the fight button of PickTeamOrderView
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.PVE_MISSION_CHOICE));
            Dispatch(new CampaignEvent(CampaignEvent.UPDATE_CHAPTER, 5001));
            Dispatch(new CampaignEvent(CampaignEvent.UPDATE_MISSION, 5101));
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.TEAM_SELECTION));
            Dispatch(new PickLeaderEvent(PickLeaderEvent.PICK_LEADER, GameModeEnum.CAMPAIGN, 101));
            Dispatch(new PickTeamEvent(PickTeamEvent.PICK_TEAM, GameModeEnum.CAMPAIGN, new List<uint> { 101 }));
            Dispatch(new OrderEvent(OrderEvent.INIT_SELECTION));
            Dispatch(new BattleEvent(BattleEvent.INITIALIZE_BATTLE));
            Dispatch(new NetworkEvent(NetworkEvent.MISSION_PREPARE));
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.DEPLOYMENT));

            RunUntil(() => synchronised);
            EngineLoop.RunFrames(30);
            Assert.Equal(new[] { "ARENA_SETUP", "SOLDIER_SETUP 4", "START_WAVE", "BATTLE_RUNNING 1/2", "END_WAVE", "CLEAN_WAVE", "BATTLE_END", "OUT_OF_BATTLE" }, states);
            Assert.Equal(new List<bool> { battle.battleWon }, results);
            Assert.Equal((int)ApplicationStateEnum.BATTLE_RESULT, state);
        }
    }
}
