using System.Collections.Generic;
using System.Reflection;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Type.Enum;
using CyneTor.AiModule;
using CyneTor.UnityComponent;
using CyneTor.UnityComponent.InGame;
using CyneTor.View.InGame;
using CyneTor.View;
using Fentanor.AI.Controller;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Tests.Screens;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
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
                typeof(PlayerSoldierSpawnerView), typeof(EnemySoldierSpawnerView), typeof(WaveScreenView), typeof(BattleCameraView), typeof(SoldierCanvasesView)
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
            // the battle camera; a soldier's canvas holds its health bar, which reads the boundaries data; the bar's animation speeds
            BESIDE[typeof(BattleCameraView)] = new[] { typeof(Camera) };
            PARTS["SoldierCanvasesView._soldierCanvasPrefab"] = new[] { typeof(SoldierCanvasBehaviour), typeof(SoldierHealthBarView) };
            BESIDE[typeof(SoldierHealthBarView)] = BESIDE[typeof(SoldierHealthBarBehaviour)] = new[] { typeof(Canvas) };
            PARTS["SoldierHealthBarView._soldierHealthBarPrefab"] = new[] { typeof(SoldierHealthBarBehaviour) };
            SETUP[typeof(SoldierHealthBarView)] = view => Set(view, "_boundariesConfigPath", "JSON/Config/BoundariesConfig");
            SETUP[typeof(SoldierHealthBarBehaviour)] = bar =>
            {
                foreach (string speed in new[] { "_animationSpeed", "_shieldAnimationSpeed" }) Set(bar, speed, AnimationCurve.Linear(0, 1, 1, 1));
            };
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

            // the template's covers registered on their creation, the deployer sends each soldier to a cover of its spawn
            bool coversCreated = false;
            battle.coverCreated.Bind(() => coversCreated = true);
            RunUntil(() => battle.battleState == BattleStateEnum.BATTLE_RUNNING);
            Assert.True(coversCreated);
            for (int i = 0; i < COVERS.Length; i++) Assert.Equal(COVERS[i], battle.coverIndexToSmartObject[i].position);
            EngineLoop.RunFrames(2);
            List<Agent> soldiers = EnvironmentManager.instance.GetEnvironment(0).agents.FindAll(agent => agent.job.name == JobHelper.SOLDIER);
            Assert.Equal(new[] { COVERS[1], COVERS[3], COVERS[2] }, soldiers.ConvertAll(soldier => soldier.GetModule<BlackboardModule>().data.Get<SmartObject>(BlackboardHelper.DEPLOY_COVER).position));

            // each soldier's canvas shows its health bar in chunks of the boundaries' value; the ranger's bar follows a shield, its hits and its break
            Assert.Equal(soldiers.Count, Object.FindObjectsOfType<SoldierCanvasBehaviour>().Length);
            Material bar = System.Array.Find(Object.FindObjectsOfType<SoldierCanvasBehaviour>(), canvas => canvas.agentId == soldiers[0].id).GetComponentInChildren<SoldierHealthBarBehaviour>().GetComponent<Image>().material;
            Assert.Equal(Mathf.Floor(soldiers[0].GetModule<HealthModule>().maxHealth / 100), bar.GetFloat(ShaderModel.healthBar_chunkCount));
            ShieldModule shield = soldiers[0].GetModule<ShieldModule>();
            shield.AddShield(soldiers[0].id, 100);
            EngineLoop.Step();
            float full = bar.GetFloat(ShaderModel.healthBar_shield);
            Assert.True(full > 0);
            RunUntil(() => shield.shield < 100);
            EngineLoop.Step();
            Assert.InRange(bar.GetFloat(ShaderModel.healthBar_shield), 0.01f, full - 0.01f);
            RunUntil(() => shield.shields.Count == 0);
            Assert.Equal(0, shield.shield, 3);
            RunUntil(() => bar.GetFloat(ShaderModel.healthBar_shield) == 0);
            RunUntil(() => bar.GetFloat(ShaderModel.healthBar_hp) < 1);
            RunUntil(() => synchronised);
            EngineLoop.RunFrames(30);
            Assert.Equal(new[] { "ARENA_SETUP", "SOLDIER_SETUP 4", "START_WAVE", "BATTLE_RUNNING 1/2", "END_WAVE", "CLEAN_WAVE", "BATTLE_END", "OUT_OF_BATTLE" }, states);
            Assert.Equal(new List<bool> { battle.battleWon }, results);
            Assert.Equal((int)ApplicationStateEnum.BATTLE_RESULT, state);
        }
    }
}
