using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.AiModule;
using CyneTor.Type;
using CyneTor.Service;
using CyneTor.Type.FX;
using CyneTor.UnityComponent.FX;
using CyneTor.Type.Enum;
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
using Timer = Fentanor.AI.Core.Msa.Timer;

namespace Tests.Battle
{
    /// <summary>The game's battle: its state machine run by the battle scenes' views and controllers, from the HUB to the result.</summary>
    public class BattleFlowTests : ScreenTest
    {
        /// <summary>The covers of the template scene: where they stand and the way they face (blue at -x, red at +x).</summary>
        private static readonly Vector3[] COVERS = { new Vector3(-6, 0, -4), new Vector3(-6, 0, 4), new Vector3(6, 0, -4), new Vector3(6, 0, 4) };

        /// <summary>
        /// The same draws happen in every run, whatever test ran before.
        /// </summary>
        public BattleFlowTests()
        {
            EngineLoop.Boot();
            Random.InitState(1);
            BattleTest.RegisterPrefabs();
            // the battle scene: its environment (the teams and jobs), the views of its flow and its supervisors
            scenes[SceneHelper.BATTLE_SCENE_NAME] = new List<System.Type>
            {
                typeof(EnvironmentController), typeof(BattleSceneSpawnView), typeof(EnvironmentAgentsInstantiateView),
                typeof(PlayerSoldierSpawnerView), typeof(EnemySoldierSpawnerView), typeof(WaveScreenView), typeof(BattleCameraView), typeof(SoldierCanvasesView),
                typeof(LaunchOrderView), typeof(StartingOrderView), typeof(HoldOrderView), typeof(FireSupportOrderView), typeof(FocusOrderView), typeof(AgainOrderView)
            };
            // These setups are keyed by component type; the environment gets Blue, Red and the
            // three jobs, with no terrain.
            SETUP[typeof(EnvironmentController)] = controller =>
            {
                ((EnvironmentController)controller).teams = new List<Team> { new Team("Blue"), new Team("Red") };
                ((EnvironmentController)controller).jobs = new List<Job> { new Job("Soldier"), new Job("Deployed"), new Job("Referee") };
                ((EnvironmentController)controller).terrainReference = null;
            };
            SETUP[typeof(EnvironmentAgentsInstantiateView)] = view => Set(view, "agents", new[] { Resources.Load<GameObject>("Supervisors/CoverFinder"), Resources.Load<GameObject>("Supervisors/Deployer"), Resources.Load<GameObject>("Supervisors/OrderSupervisor") });
            SETUP[typeof(WaveScreenView)] = view =>
            {
                // The fades, wave screen and end of fight last 0.5 s each, so a whole battle
                // passes in few frames.
                foreach (string duration in new[] { "_fadeDuration", "_screenDuration", "_endFightDuration" }) Set(view, duration, 0.5f);
            };
            BESIDE[typeof(StartingOrderBehaviour)] = new[] { typeof(CanvasGroup) };
            // Every loaded scene goes through BuildBattleScene, which acts only on the battle and
            // template scenes.
            SceneManager.sceneLoaded += (scene, mode) => BuildBattleScene(scene.name);
            // the battle camera; a soldier's canvas holds its health bar, which reads the boundaries data; the bar's animation speeds
            BESIDE[typeof(BattleCameraView)] = new[] { typeof(Camera) };
            PARTS["SoldierCanvasesView._soldierCanvasPrefab"] = new[] { typeof(SoldierCanvasBehaviour), typeof(SoldierHealthBarView) };
            BESIDE[typeof(SoldierHealthBarView)] = BESIDE[typeof(SoldierHealthBarBehaviour)] = new[] { typeof(Canvas) };
            PARTS["SoldierHealthBarView._soldierHealthBarPrefab"] = new[] { typeof(SoldierHealthBarBehaviour) };
            SETUP[typeof(SoldierHealthBarView)] = view => Set(view, "_boundariesConfigPath", "JSON/Config/BoundariesConfig");
            SETUP[typeof(SoldierHealthBarBehaviour)] = bar =>
            {
                // A flat curve of 1 keeps the bar's health and shield animations at a constant
                // speed.
                foreach (string speed in new[] { "_animationSpeed", "_shieldAnimationSpeed" }) Set(bar, speed, AnimationCurve.Linear(0, 1, 1, 1));
            };
        }

        private static void Set(object target, string field, object value)
        {
            // Only private instance fields are reached. A misspelt name makes GetField return null
            // and SetValue throw.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>The audio sources of the battle scene, and the covers and cover spawner of the template scene.</summary>
        private static void BuildBattleScene(string scene)
        {
            // The battle scene needs the audio sources. The covers and their spawner belong only
            // to the template scene.
            if (scene == SceneHelper.BATTLE_SCENE_NAME) BattleTest.AddAudioSources();
            if (scene != SceneHelper.TEMPLATE_01) return;
            var root = new GameObject(scene);
            // The root stays inactive until everything below it is filled in, so no component
            // under it wakes with an empty field.
            root.SetActive(false);
            var covers = new List<CoverMonoBehaviour>();
            for (int i = 0; i < COVERS.Length; i++)
            {
                // A yaw of 90 turns a cover at -x to face +x, and -90 turns a cover at +x to face
                // -x, so each side faces the other.
                GameObject cover = Object.Instantiate(Resources.Load<GameObject>("Covers/Cover"), COVERS[i], Quaternion.Euler(0, COVERS[i].x < 0 ? 90 : -90, 0), root.transform);
                // The index follows COVERS, which the test checks through coverIndexToSmartObject.
                cover.GetComponent<CyneTor.AI.PostInitController.CoverPostSmartObjectCreationController>().coverIndex = i;
                CoverMonoBehaviour placeholder = cover.AddComponent<CoverMonoBehaviour>();
                placeholder.size = CoverEnum.CASE_1x1;
                covers.Add(placeholder);
            }
            var spawner = new GameObject("CoverSpawnerView");
            spawner.transform.SetParent(root.transform);
            Set(spawner.AddComponent<CoverSpawnerView>(), "_covers", covers);
            // Activating the root wakes the covers and the spawner together, with the spawner
            // already holding its list.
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
                // the covers of the template with their art, then the troops of the wave: the player's team (and its order supervisor)
                // and the wave's loadouts
                if (value == BattleStateEnum.SOLDIER_SETUP) states.Add(value + " " + environment.GetSmartObjectsByLayer("Cover").FindAll(cover => cover.actor.transform.childCount == 1).Count);
                else states.Add(value == BattleStateEnum.BATTLE_RUNNING ? value + " " + environment.GetTeamByName("Blue").agents.Count + "/" + environment.GetTeamByName("Red").agents.Count : value.ToString());
            });
            var results = new List<bool>();
            battle.preGameOver.Bind(results.Add);
            bool synchronised = false;
            battle.missionSynchronised.Bind(() => synchronised = true);

            // the template's covers registered on their creation, the deployer sends each soldier to a cover of its spawn
            bool coversCreated = false;
            battle.coverCreated.Bind(() => coversCreated = true);
            StartBattle();
            RunUntil(() => battle.battleState == BattleStateEnum.BATTLE_RUNNING);
            Assert.True(coversCreated);
            // Each cover is registered under its index at the position it was given.
            for (int i = 0; i < COVERS.Length; i++) Assert.Equal(COVERS[i], battle.coverIndexToSmartObject[i].position);
            // Two frames give the deployer time to give each soldier a cover.
            EngineLoop.RunFrames(2);
            List<Agent> soldiers = EnvironmentManager.instance.GetEnvironment(0).agents.FindAll(agent => agent.job.name == JobHelper.SOLDIER);
            // The blue soldier takes COVERS[1], at (-6,0,4). The red soldiers take COVERS[3] and
            // COVERS[2] in the order of the agents list.
            Assert.Equal(new[] { COVERS[1], COVERS[3], COVERS[2] }, soldiers.ConvertAll(soldier => soldier.GetModule<BlackboardModule>().data.Get<SmartObject>(BlackboardHelper.DEPLOY_COVER).position));

            // each soldier's canvas shows its health bar in chunks of the boundaries' value; the ranger's bar follows a shield, its hits and its break
            Assert.Equal(soldiers.Count, Object.FindObjectsOfType<SoldierCanvasBehaviour>().Length);
            Material bar = System.Array.Find(Object.FindObjectsOfType<SoldierCanvasBehaviour>(), canvas => canvas.agentId == soldiers[0].id).GetComponentInChildren<SoldierHealthBarBehaviour>().GetComponent<Image>().material;
            // The bar shows one chunk per 100 health, rounded down; for example 450 health gives 4
            // chunks.
            Assert.Equal(Mathf.Floor(soldiers[0].GetModule<HealthModule>().maxHealth / 100), bar.GetFloat(ShaderModel.healthBar_chunkCount));
            ShieldModule shield = soldiers[0].GetModule<ShieldModule>();
            shield.AddShield(soldiers[0].id, 100);
            // One step lets the bar read the new shield before its value is taken.
            EngineLoop.Step();
            float full = bar.GetFloat(ShaderModel.healthBar_shield);
            Assert.True(full > 0);
            RunUntil(() => shield.shield < 100);
            // After the first hit, the bar must lie strictly between empty and the full-shield
            // value.
            EngineLoop.Step();
            Assert.InRange(bar.GetFloat(ShaderModel.healthBar_shield), 0.01f, full - 0.01f);
            RunUntil(() => shield.shields.Count == 0);
            // The shield is compared to 0 at 3 decimal places.
            Assert.Equal(0, shield.shield, 3);
            RunUntil(() => bar.GetFloat(ShaderModel.healthBar_shield) == 0);
            RunUntil(() => bar.GetFloat(ShaderModel.healthBar_hp) < 1);
            RunUntil(() => synchronised);
            // These frames let the result state take over after the mission is synchronised.
            EngineLoop.RunFrames(30);
            // There are four covers. Blue counts its soldier and its order supervisor, and Red its
            // two soldiers.
            Assert.Equal(new[] { "ARENA_SETUP", "SOLDIER_SETUP 4", "START_WAVE", "BATTLE_RUNNING 2/2", "END_WAVE", "CLEAN_WAVE", "BATTLE_END", "OUT_OF_BATTLE" }, states);
            // preGameOver must fire exactly once, with the same outcome that the model keeps.
            Assert.Equal(new List<bool> { battle.battleWon }, results);
            Assert.Equal((int)ApplicationStateEnum.BATTLE_RESULT, state);
        }

        /// <summary>The mission chosen in the campaign's mission choice, then the team and the fight button of PickTeamOrderView.</summary>
        private static void StartBattle()
        {
            // The dispatches follow the game's own order: mission choice, chapter and mission,
            // leader and team, orders, battle, network, then deployment.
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
        }

        /// <summary>The fighters hold out while a test looks at the battle: healed at half health.</summary>
        private static void KeepFightersAlive(Environment environment)
        {
            // Healing at half health keeps the fighters alive through fx and orders that would
            // otherwise end the battle early.
            foreach (Agent fighter in environment.GetJobByName(JobHelper.SOLDIER).agents) fighter.GetModule<HealthModule>().healthChanged.Bind(health => { if (health.healthRatio < 0.5f) health.SetHealth(health.maxHealth); });
        }

        /// <summary>The parameters that SF_FxService hands to each kind of fx: radius, geometry, critical impact, position.</summary>
        private static object[] FxParameters(FxEnum fx, Vector3 position)
        {
            // Kinds that are not listed get a single false.
            switch (fx)
            {
                case FxEnum.ORDER_AIR_STRIKE_AREA: case FxEnum.HEAL_STATION: case FxEnum.GRENADE_AREA: case FxEnum.STICKY_BOMB_AREA: return new object[] { 2f };
                case FxEnum.DRONE_STRIKE: return new object[] { position, 5f };
                case FxEnum.SENTRY_AREA: case FxEnum.AIR_SUPPORT_AREA: return new object[] { 2f, 5f, Vector3.zero, Vector2.up, true };
                case FxEnum.AIR_SUPPORT_SHADOW: case FxEnum.AIR_SUPPORT_IMPACT: return new object[] { 5f, Vector3.zero, Vector3.forward };
                case FxEnum.SENTRY_BULLET: return new object[] { 1f, 5f };
                case FxEnum.ORDER_AIR_STRIKE_EXPLOSION: case FxEnum.SMALL_EXPLOSION: case FxEnum.MEDIUM_EXPLOSION: case FxEnum.LARGE_EXPLOSION:
                case FxEnum.EXPLOSIVE_ROUNDS: case FxEnum.GRENADE_STUN: return new object[] { position };
                default: return new object[] { false };
            }
        }

        /// <summary>Each fx of the FX library, played in battle from an enemy on the player's soldier as the fx modules play them.</summary>
        [Fact]
        public void EachFxOfTheLibraryComesOutOfItsPoolAtItsTargetAndEndsOnItsLifetime()
        {
            StartToHub();
            StartBattle();
            RunUntil(() => Model<BattleModel>().battleState == BattleStateEnum.BATTLE_RUNNING);
            Environment environment = EnvironmentManager.instance.GetEnvironment(0);
            KeepFightersAlive(environment);
            Agent agent = environment.GetTeamByName(TeamHelper.BLUE).agents.Find(soldier => soldier.job.name == JobHelper.SOLDIER);
            Agent source = environment.GetTeamByName(TeamHelper.RED).agents[0];
            var console = new StringWriter();
            TextWriter output = System.Console.Out;
            // Log output is captured to look for logged exceptions, and restored before any assert
            // so failures print normally.
            System.Console.SetOut(console);

            // each fx played as the fx modules play it, for 0.6 s, from the enemy on the soldier or at the position that its node gives
            var effects = new InGameFxCollection(Service<SF_FxService>(), environment);
            var played = new Dictionary<FxEnum, AbstractInGameFxBehaviour>();
            var ended = new Dictionary<FxEnum, float>();
            var position = new Vector3(-2, 0, 1);
            foreach (int type in Resources.Load<FxLibrary>("gamedata_assets/FX/DefaultFxLibrary").fxTypes)
            {
                // Every fx is played for 0.6 s.
                AbstractInGameFxBehaviour fx = effects.AddFxBehaviour((FxEnum)type, source, agent, 0.6f, FxParameters((FxEnum)type, position));
                Assert.True(fx != null && fx.gameObject.activeSelf, (FxEnum)type + " not played");
                // The stop time is stored under the kind reported by the stopped event.
                fx.stopped.Bind(stopped => ended[stopped] = Time.time);
                played[(FxEnum)type] = fx;
            }
            // Lifetimes are measured from the time before the first step.
            float start = Time.time;
            EngineLoop.Step();
            System.Console.SetOut(output);
            Assert.DoesNotContain("[Exception]", console.ToString());
            foreach (KeyValuePair<FxEnum, AbstractInGameFxBehaviour> fx in played)
            {
                // an explosion at its node's position, a shot from its source's weapon, the others on their soldier
                Vector3 target = FxParameters(fx.Key, position) is object[] parameters && parameters.Length == 1 && parameters[0] is Vector3 ? position
                    : fx.Key == FxEnum.SENTRY_BULLET || fx.Value is AbstractAbilityShotFxBehaviour ? source.GetModule<WeaponFxModule>().GetWeaponBulletAnchor(WeaponSlotEnum.ACTIVE).transform.position : agent.actor.position;
                Vector3 offset = fx.Value.transform.position - target;
                // Height is ignored, so only the horizontal distance must be within 1 unit.
                offset.y = 0f;
                Assert.True(offset.magnitude <= 1f, fx.Key + " at " + fx.Value.transform.position);
            }
            // The loop waits until every fx has stopped, whatever its lifetime.
            RunUntil(() => ended.Count == played.Count);
            foreach (KeyValuePair<FxEnum, AbstractInGameFxBehaviour> fx in played)
            {
                // the drone strike lasts as its particles, the air support's impact its crater's duration more
                float lifetime = fx.Key == FxEnum.DRONE_STRIKE || fx.Key == FxEnum.AIR_SUPPORT_IMPACT ? fx.Value.lifetime : 0.6f;
                // Each fx must stop within 0.1 s of its expected lifetime.
                Assert.True(Mathf.Abs(ended[fx.Key] - start - lifetime) < 0.1f, fx.Key + " ended after " + (ended[fx.Key] - start) + " s");
            }

            // a played fx goes back to its pool and comes out of it again
            effects.RemoveFxBehaviour(FxEnum.GRENADE_EXPLOSION);
            Assert.False(played[FxEnum.GRENADE_EXPLOSION].gameObject.activeSelf);
            // Adding the same kind again must return the same instance from the pool, not a new
            // one.
            Assert.Same(played[FxEnum.GRENADE_EXPLOSION], effects.AddFxBehaviour(FxEnum.GRENADE_EXPLOSION, agent, agent));
        }

        /// <summary>
        /// The orders that the player picked, tapped in battle: each takes effect on the soldiers while it runs and its order view
        /// reacts; the death of a player's soldier shortens the cooldowns by the configured fraction; the battle scene closes cleanly.
        /// </summary>
        [Theory]
        [InlineData(7001u, 7002u)]
        [InlineData(1u, 3u)]
        public void EachOrderTappedTakesEffectOnTheSoldiersWhileItRunsAndItsViewReacts(uint first, uint second)
        {
            StartToHub();
            var console = new StringWriter();
            TextWriter output = System.Console.Out;
            System.Console.SetOut(console);
            // The finally block restores the console even when an assert fails.
            try
            {
                // The orders are picked into slots 0 and 1 before the battle starts.
                Dispatch(new PickOrderEvent(PickOrderEvent.PICK_ORDERS, GameModeEnum.CAMPAIGN, 0, first));
                Dispatch(new PickOrderEvent(PickOrderEvent.PICK_ORDERS, GameModeEnum.CAMPAIGN, 1, second));
                BattleModel battle = Model<BattleModel>();
                OrdersModel orders = Model<OrdersModel>();
                StartBattle();
                RunUntil(() => battle.battleState == BattleStateEnum.BATTLE_RUNNING);
                Environment environment = EnvironmentManager.instance.GetEnvironment(0);
                Agent soldier = environment.GetTeamByName(TeamHelper.BLUE).agents.Find(agent => agent.job.name == JobHelper.SOLDIER);
                Agent enemy = environment.GetTeamByName(TeamHelper.RED).agents[0];
                KeepFightersAlive(environment);
                StatModule stats = soldier.GetModule<StatModule>();
                // These baselines are taken before any order, so each order's effect and its
                // reversal can be measured.
                float armour = stats.stat.stats[(int)StatEnum.DAMAGE_REDUCTION], damage = stats.stat.stats[(int)StatEnum.BS_DMG];
                List<LaunchOrderButton> buttons = Field<List<LaunchOrderButton>>(View<LaunchOrderView>(), "_launchOrderButtons");
                for (int index = 0; index < 2; index++)
                {
                    string order = orders.GetConfigByIndex(index).eventKey;
                    RunUntil(() => buttons[index].IsInteractable());
                    // the ability that AGAIN makes ready again: the one that ended last
                    Ability again = soldier.GetModule<AbilityModule>().abilities.Find(ability => ability.state == AbilityStateEnum.COOLINGDOWN);
                    var reloaded = new List<string>();
                    // A fresh list each pass keeps the reloads of one order apart from the
                    // previous one.
                    soldier.GetModule<AbilityModule>().abilityCooldownEnded.Bind((module, ability) => reloaded.Add(ability.btName));
                    Click(buttons[index]);
                    RunUntil(() => orders.GetOrderState(index) == OrderStateEnum.ACTIVE);
                    EngineLoop.RunFrames(10);
                    // HOLD adds 0.3 to damage reduction; FIRESUPPORT multiplies damage by 1.3, so
                    // 20 becomes 26.
                    if (order == "HOLD") Assert.Equal((armour + 0.3f, true), (stats.stat.stats[(int)StatEnum.DAMAGE_REDUCTION], Field<IDictionary>(View<HoldOrderView>(), "_agentIdToScalingData").Contains(soldier.id)));
                    if (order == "FIRESUPPORT") Assert.Equal((damage * 1.3f, true), (stats.stat.stats[(int)StatEnum.BS_DMG], Field<bool>(View<FireSupportOrderView>(), "_isActive")));
                    if (order == "FOCUS") Assert.Equal((enemy, true), (soldier.GetModule<TargetModule>().targetAgent, Field<InGameFxCollection>(View<FocusOrderView>(), "_fxCollection").GetFxBehaviour(FxEnum.ORDER_FOCUSED_IMPACT_01) != null));
                    if (order == "AGAIN") Assert.Equal((again.config.btName, soldier), (string.Join(",", reloaded), Field<Agent>(View<AgainOrderView>(), "_mainAgent")));
                    RunUntil(() => orders.GetOrderState(index) == OrderStateEnum.COOLDOWN);
                    EngineLoop.RunFrames(30);
                    // Once an order cools down, both stats must be back exactly at their
                    // baselines.
                    Assert.Equal((armour, damage), (stats.stat.stats[(int)StatEnum.DAMAGE_REDUCTION], stats.stat.stats[(int)StatEnum.BS_DMG]));
                    Assert.False(Field<bool>(View<FireSupportOrderView>(), "_isActive") || Field<InGameFxCollection>(View<FocusOrderView>(), "_fxCollection").GetFxBehaviour(FxEnum.ORDER_FOCUSED_IMPACT_01) != null);
                }

                // the soldier's death: the running cooldown is a fraction of its length nearer its end
                Timer cooldown = orders.GetTimer(1);
                float elapsed = cooldown.totalTime;
                soldier.GetModule<HealthModule>().Kill();
                EngineLoop.RunFrames(2);
                // The timer jumps by the cooldown times the boost; for example a 30 s cooldown
                // with a 0.2 boost moves it 6 s, with 0.1 s allowed for the two frames.
                Assert.InRange(cooldown.totalTime - elapsed - orders.GetConfigByIndex(1).cooldown * orders.cooldownBoost, 0f, 0.1f);
                // the game closes in battle, and the battle scene with it
                EngineLoop.Reset();
            }
            finally
            {
                System.Console.SetOut(output);
            }
            // This check runs after the console is restored, so it also covers the scene closing
            // at Reset.
            Assert.DoesNotContain("[Exception]", console.ToString());
        }
    }
}
