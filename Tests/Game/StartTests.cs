/*
 * Checks the game's start-up through GameContextProxy, for a first launch and for a returning
 * player, and the sandbox start through StandaloneContextProxy. The PlayerPrefs key
 * "TCSF_First_Session" decides which start-up path the game takes. The helpers read models from
 * the current context, look for loaded scenes, and write serialized fields by reflection, as the
 * scene would before Awake. They also build popups whose root starts inactive.
 * AssertStartedToTheHub steps frames until StartingApplicationModel is READY, then checks the HUB
 * state, the HUB scene and every model in STARTING_MODELS.
 */
using System.Collections.Generic;
using System.Reflection;
using CyneTor.Context;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Type;
using CyneTor.Tool;
using CyneTor.Type.Enum;
using CyneTor.View;
using DeviceParams;
using Jalratix;
using Tests.Jalratix;
using Tests.Network;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Valmetec.Model;
using ValmetecHistory.Model;
using Xunit;
using StandardInformativePopup = CyneTor.Type.StandardInformativePopup;
using ZalroZa;

namespace Tests.Game
{
    /// <summary>The start-up of the game's context (returning player, first launch) and of the sandbox.</summary>
    public class StartTests : ServerTest
    {
        /// <summary>The models whose READY state moves the start-up queue on (StartingApplicationService).</summary>
        private static readonly System.Type[] STARTING_MODELS =
        {
            typeof(DeviceParamsModel), typeof(AssetBundleModel), typeof(SoldiersModel), typeof(OrdersModel), typeof(ItemsModel),
            typeof(BattleModel), typeof(CampaignModel), typeof(LootTableModel), typeof(StoreModel), typeof(EventModel),
            typeof(UnlockableModel), typeof(ArenaModel), typeof(PlayerModel), typeof(ConstantModel), typeof(ObjectiveModel),
            typeof(LightingModel), typeof(TutorialModel), typeof(AnimatorInfoModel)
        };

        /// <summary>
        /// Reads from the current context's models, so it needs a started proxy.
        /// </summary>
        private static T Model<T>() where T : IModel
        {
            return current.models.GetModel<T>();
        }

        private static bool SceneLoaded(string name)
        {
            // Looks through every loaded scene, additive ones included, for an exact name match.
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                if (SceneManager.GetSceneAt(i).name == name) return true;
            }
            return false;
        }

        /// <summary>Runs the start-up chain to its end and checks it reached the HUB with every model READY.</summary>
        private static void AssertStartedToTheHub()
        {
            // RunUntil steps frames until the condition holds; two more frames then pass before
            // the state and scene checks.
            RunUntil(() => Model<StartingApplicationModel>().state == ModelState.READY);
            EngineLoop.RunFrames(2);
            Assert.Equal((int)ApplicationStateEnum.HUB, Model<ApplicationStateHistoryModel>().currentStateId);
            Assert.True(SceneLoaded(SceneHelper.HUB_SCENE_NAME));
            // Each starting model is found by its exact runtime type among the context's models.
            Assert.All(STARTING_MODELS, type => Assert.Equal(ModelState.READY, ((AbstractStateModel)current.models.models.Find(model => model.GetType() == type)).state));
        }

        /// <summary>Sets a serialized field, as the scene would before Awake.</summary>
        private static void Set(object target, string field, object value)
        {
            System.Type type = target.GetType();
            while (type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public) == null) type = type.BaseType;
            type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        /// <summary>A popup of the PopUps scene: its root, under the popup background 0.</summary>
        private static T Popup<T>(int id, out GameObject root) where T : AbstractPopupView
        {
            // The popup shows and hides through _root, which starts inactive under the popup, so
            // an active root means the popup is shown.
            var popup = new GameObject(typeof(T).Name).AddComponent<T>();
            popup.popupId = id;
            root = new GameObject("Root");
            root.transform.SetParent(popup.transform);
            root.SetActive(false);
            Set(popup, "_root", root);
            return popup;
        }

        [Fact]
        public void FirstLaunchShowsTheGdprThenTheDownloadWarningAndStartsOnConfirm()
        {
            // Removing the key makes the game take the first-launch path.
            PlayerPrefs.DeleteKey("TCSF_First_Session");
            StartProxy<GameContextProxy>();
            // The background, overlay and popup views (21 for the GDPR, 20 for the warning) stand
            // in for the PopUps scene objects the start-up uses.
            Set(new GameObject("Background").AddComponent<TestBackground>(), "_root", new GameObject("BackgroundRoot"));
            var overlay = new GameObject("Overlay").AddComponent<TestOverlay>();
            overlay.overlayId = 1;
            overlay.root = new GameObject("OverlayRoot");
            var gdpr = Popup<ControlledByViewPopup>(21, out GameObject gdprRoot);
            var warning = Popup<StandardInformativePopup>(20, out GameObject warningRoot);
            var button = new GameObject("Confirm");
            button.AddComponent<Image>();
            new GameObject("Label").AddComponent<Text>().transform.SetParent(button.transform);
            var confirm = button.AddComponent<SF_StandardButton>();
            // The warning popup gets its texts and confirm button, which it needs to be shown.
            foreach (string text in new[] { "_title", "_description", "_buttonValidationTitle" }) Set(warning, text, new GameObject(text).AddComponent<CustomText>());
            Set(warning, "_validateButton", confirm);
            var screen = new GameObject("FirstTimeLaunch");
            // The object stays inactive while the view is added, so Awake waits until activation
            // and _root is set before it runs.
            screen.SetActive(false);
            var root = new GameObject("Root");
            root.transform.SetParent(screen.transform);
            Set(screen.AddComponent<FirstTimeLaunchView>(), "_root", root);
            screen.SetActive(true);

            EngineLoop.RunFrames(5);
            Assert.Equal((int)ApplicationStateEnum.FIRST_TIME_LAUNCH, Model<ApplicationStateHistoryModel>().currentStateId);
            Assert.True(root.activeSelf && gdprRoot.activeSelf);
            // At this point the first-launch screen and the GDPR popup show, and the start-up
            // model is still INITALIZE, waiting for confirmation.
            Assert.Equal(ModelState.INITALIZE, Model<StartingApplicationModel>().state);

            // Closing the GDPR popup brings up the download warning in its place.
            gdpr.currentSequence.PopView();
            gdpr.onClose.Execute();
            Assert.True(warningRoot.activeSelf && !gdprRoot.activeSelf);
            // A tap on the confirm button hides the warning and lets the start-up chain run.
            confirm.OnPointerClick(new PointerEventData { pressPosition = Vector2.zero, position = Vector2.zero });
            Assert.False(warningRoot.activeSelf);
            AssertStartedToTheHub();
            // The first-launch screen is hidden once the HUB is reached.
            Assert.False(root.activeSelf);
        }

        [Fact]
        public void ReturningPlayerIsLoadedFromTheServerWithTheConfigsThenEntersTheHub()
        {
            // With the key set, the game takes the returning-player path.
            PlayerPrefs.SetInt("TCSF_First_Session", 1);
            StartProxy<GameContextProxy>();
            var states = new List<int>();
            Model<ApplicationStateHistoryModel>().applicationStateChanged.Bind(states.Add);
            AssertStartedToTheHub();
            // A returning player passes only through NETWORK_CONNECTION before the HUB.
            Assert.Equal(new[] { (int)ApplicationStateEnum.NETWORK_CONNECTION, (int)ApplicationStateEnum.HUB }, states);
            Assert.True(SceneLoaded(SceneHelper.POPUPS_SCENE_NAME) && SceneLoaded(SceneHelper.ASSET_BUNDLES_SCENE_NAME));

            PlayerModel player = Model<PlayerModel>();
            // The player's id is the GUID kept in PlayerPrefs.
            Assert.Equal(PlayerPrefs.GetString("GUID"), player.id);
            Assert.Equal(1000, player.itemIdToQuantity[ItemIdHelper.SOFT_CURRENCY_ID]);
            Assert.Equal(0, player.itemIdToQuantity[1102u]);
            Assert.Equal(new uint[] { 7001, 7002 }, player.gameModeToPlayerTactic[GameModeEnum.CAMPAIGN].selectedOrderIds);
            Assert.True(player.soldierIdToSoldierProgression[101].unlocked);
            Assert.False(player.soldierIdToSoldierProgression[102].unlocked);
            Assert.Equal(1000 + 100 + 80 + 30 + 1000, player.soldierIdToSoldierProgression[101].power);
            // In the campaign and the event, the first mission is unlocked and the next one
            // locked.
            Assert.True(player.missionIdToUnlockState[5101] && !player.missionIdToUnlockState[5102]);
            Assert.True(player.missionIdToUnlockState[6601] && !player.missionIdToUnlockState[6602]);
            Assert.Equal(new List<int> { 0, 60, 65, 70, 75, 80 }, player.itemIdToPlayerLevelCap[ItemIdHelper.ENERGY_ID]);

            Assert.Equal(new List<uint> { 6601, 6602 }, Model<EventModel>().idToEventConfig[6501].missionIds);
            Assert.Equal(2f, Model<ConstantModel>().idToConstant[ConstantIdHelper.ORDER_COUNT]);
            // Item 1102 is the token of soldier 102, which is why it is checked among the
            // first-time rewards below.
            Assert.Equal(1102u, Model<ItemsModel>().soldierIdToTokenId[102]);
            Assert.Equal(5, Model<SoldiersModel>().soldierRankMax);
            Assert.Equal(5102u, Model<CampaignModel>().missionIdToMissionConfig[5101].nextMissionId);
            Assert.True(Model<LightingModel>().applicationStateToRenderSettings[ApplicationStateEnum.SOLDIER_SHEET].fogEnabled);
            LootTableModel loot = Model<LootTableModel>();
            // The token drops only as a first-time reward of mission 5101, not in its regular
            // loot.
            Assert.DoesNotContain(loot.missionIdToLootRewards[5101], reward => reward.itemId == 1102);
            Assert.Contains(loot.missionIdToFirstRewards[5101], reward => reward.itemId == 1102);
            Assert.Contains(loot.missionIdToLootRewards[5101], reward => reward.itemId == ItemIdHelper.TRAINING_MATERIAL_IDS[0]);
        }

        [Fact]
        public void SandboxLoadsItsConfigsWithoutTheBattleStatesAndFindsItsSoldiersInResources()
        {
            // The Sandbox scene is loaded and one frame is stepped before the proxy starts.
            SceneManager.LoadScene("Sandbox");
            EngineLoop.Step();
            StartProxy<StandaloneContextProxy>();
            EngineLoop.RunFrames(3);

            // The sandbox brings these models to READY without the battle states the game start-up
            // uses.
            foreach (AbstractStateModel model in new AbstractStateModel[] { Model<ConstantModel>(), Model<LightingModel>(), Model<SoldiersModel>(), Model<ArenaModel>(), Model<BattleModel>(), Model<DeviceParamsModel>() })
            {
                Assert.Equal(ModelState.READY, model.state);
            }
            // The sandbox loads three soldier configs.
            Assert.Equal(3, Model<SoldiersModel>().soldierConfigs.Count);
            Assert.Equal("Warehouse", Model<ArenaModel>().arenaConfigs[(int)ArenaEnum.WAREHOUSE].scene);
            Assert.Equal(201u, Model<BattleModel>().soldierLoadoutIdToConfig[1].soldierProgression.soldierId);
            Assert.Equal(string.Empty, Model<DeviceParamsModel>().parameters["Fx_Library_Override_Root"]);
            // The prefab path resolves to soldier config 101 through the helper, as the test name
            // states, from Resources.
            Assert.Equal(101u, InstantiateSandboxSoldierHelper.GetSoldierConfigFromPrefabPath("Prefabs/Agents/Soldiers/SamFisher/SamFisher_Low").id);
            Assert.Equal(80f, InstantiateSandboxSoldierHelper.GetWeaponFxConfig()[1].bulletSpeed);
        }
    }
}
