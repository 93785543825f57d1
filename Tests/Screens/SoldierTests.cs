/*
 * Drives the soldier screens through their UI. Each test starts the game in the HUB and moves the
 * application state by dispatched events. It then clicks buttons reached through the views'
 * private fields and asserts on the player model, widget texts and button states. Actions that go
 * through the server (rank-up, training, gear equip and grade-up) show their effect only after
 * RunUntil has waited for the awaited condition, while their popups close as soon as the confirm
 * button is clicked. The constructor tells each scene which view types it carries, including the
 * soldier and gear popups added to the shared popups scene.
 */
using System.Collections.Generic;
using System.Reflection;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Tool;
using CyneTor.Type;
using CyneTor.Type.Enum;
using CyneTor.View;
using CyneTor.Widget;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using ValmetecHistory.Event;
using Xunit;

namespace Tests.Screens
{
    /// <summary>The soldier collection and the soldier sheet with its popups.</summary>
    public class SoldierTests : ScreenTest
    {
        /// <summary>
        /// Maps each scene name to its view types. The collection and sheet scenes get fresh lists,
        /// while AddRange keeps the views already listed for the popups scene and appends the six
        /// soldier and gear popups.
        /// </summary>
        public SoldierTests()
        {
            scenes[SceneHelper.SOLDIER_COLLECTION_SCREEN_SCENE_NAME] = new List<System.Type> { typeof(SoldierCollectionView) };
            scenes[SceneHelper.SOLDIER_SHEET_SCREEN_SCENE_NAME] = new List<System.Type> { typeof(SoldierSheetView), typeof(SwitchSoldierView) };
            scenes[SceneHelper.POPUPS_SCENE_NAME].AddRange(new[] { typeof(SoldierFilterPopupView), typeof(SoldierRankUpPopupView), typeof(SoldierTrainingPopupView), typeof(SoldierInfoSheetPopupView),
                typeof(GearEquipPopupView), typeof(GearGradeUpPopupView) });
        }

        [Fact]
        public void CollectionSortsFiltersAndOpensASoldier()
        {
            StartToHub();
            // The collection screen is opened by a state change event, not by a click on the HUB,
            // so the test starts directly on it.
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.SOLDIER_COLLECTION));
            SoldierCollectionView collection = View<SoldierCollectionView>();
            PlayerModel player = Model<PlayerModel>();
            // The tiles sit two private fields deep, inside the collection's tile pool. Their
            // order follows sortedSoldierIds, so tiles[0] is Alex (101).
            List<SoldierCollectionTileWidget> tiles = Field<List<SoldierCollectionTileWidget>>(Field<CollectionTilePoolWidget>(collection, "_tilePool"), "_tiles");
            Assert.Equal(new List<uint> { 101, 102 }, player.sortedSoldierIds);
            Assert.Equal(2, tiles.Count);
            Assert.Equal("ALEX", Field<CustomText>(tiles[0], "_nameText").text);
            // The second tile, soldier 102, is the one still locked, so its lock feedback must be
            // active.
            Assert.False(Field<GameObject>(tiles[1], "_lockFeedback").activeSelf == false);

            // by first name, then by power again
            SwitchPanelWidget sorting = Field<SwitchPanelWidget>(collection, "_sortingSwitchWidget");
            // switches[1] selects the NAME sort and switches[0] the sort by power. Going NAME and
            // back to the first switch must leave the starting order 101, 102.
            SF_SwitchButton[] switches = sorting.GetComponentsInChildren<SF_SwitchButton>();
            Click(switches[1]);
            Assert.Equal(SoldierSortingEnum.NAME, player.soldierCollectionSortingType);
            Assert.Equal((int)SF_AbstractStateButton.StateEnum.Selected, switches[1].currentStateId);
            Click(switches[0]);
            Assert.Equal(new List<uint> { 101, 102 }, player.sortedSoldierIds);

            // the filter popup keeps the unlocked soldiers only
            Click(Field<SF_StandardButton>(collection, "_filterButton"));
            SoldierFilterPopupView filter = View<SoldierFilterPopupView>();
            // The checkbox is toggled through its inner button, then the valid button applies the
            // filter. Soldier 102 drops out of sortedSoldierIds and its tile is deactivated but
            // stays in tiles, which still holds two entries.
            Click(Field<SF_BasicButton>(Field<CheckBoxWidget>(filter, "_unlockedOnlyCheckboxWidget"), "_button"));
            Click(Field<SF_StandardButton>(filter, "_validButton"));
            Assert.Equal(new List<uint> { 101 }, player.sortedSoldierIds);
            Assert.False(tiles[1].gameObject.activeSelf);

            // Tapping the remaining tile selects 101 and moves the application state to the
            // soldier sheet. state holds that application state as an int.
            Click(tiles[0].GetComponent<SF_BasicButton>());
            Assert.Equal(101u, player.selectedSoldierId);
            Assert.Equal((int)ApplicationStateEnum.SOLDIER_SHEET, state);
        }

        [Fact]
        public void ALockedSoldierWithItsTokensIsActivatedFromTheCollection()
        {
            StartToHub();
            PlayerModel player = Model<PlayerModel>();
            SoldierProgression medic = player.soldierIdToSoldierProgression[102];
            // Gives the medic exactly as many tokens (item 1102) as its next rank costs. This
            // happens before the collection opens, so the first sort already treats it as
            // unlockable and puts it first.
            player.AddItems(1102, Model<SoldiersModel>().GetNextRankTokenCost(medic));
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.SOLDIER_COLLECTION));
            SoldierCollectionTileWidget tile = Field<List<SoldierCollectionTileWidget>>(Field<CollectionTilePoolWidget>(View<SoldierCollectionView>(), "_tilePool"), "_tiles")[0];
            // an unlockable soldier comes first
            Assert.Equal(new List<uint> { 102, 101 }, player.sortedSoldierIds);
            // tiles[0] is now the medic. It shows no lock feedback, and its activate feedback
            // holds the button that selects it and opens the sheet.
            Assert.False(Field<GameObject>(tile, "_lockFeedback").activeSelf);
            Click(Field<GameObject>(tile, "_activateFeedback").GetComponent<SF_StandardButton>());
            Assert.Equal(102u, player.selectedSoldierId);
            Assert.Equal((int)ApplicationStateEnum.SOLDIER_SHEET, state);
        }

        [Fact]
        public void SheetShowsTheSoldierAndOpensItsPopups()
        {
            StartToHub();
            PlayerModel player = Model<PlayerModel>();
            // Selecting 101 first and then entering the collection and the sheet, in that order,
            // opens the sheet on the ranger without clicking through the collection.
            Dispatch(new SoldierEvent(SoldierEvent.SELECT_SOLDIER, 101));
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.SOLDIER_COLLECTION));
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.SOLDIER_SHEET));
            SoldierSheetView sheet = View<SoldierSheetView>();
            SoldierProgression ranger = player.soldierIdToSoldierProgression[101];
            Assert.Equal(ranger.power.ToString(), Field<CustomText>(sheet, "_power").text);
            // the soldier's level is the player's: no training; the tokens of the next rank: the rank-up popup asks the server
            Assert.Equal(2, Field<SF_StandardButton>(sheet, "_trainButton").currentStateId);
            var rankUp = Field<SF_TitlePriceButton>(sheet, "_rankUpButton");
            Assert.True(rankUp.gameObject.activeSelf);
            Assert.False(Field<SF_StandardButton>(sheet, "_findButton").gameObject.activeSelf);
            Assert.Equal(9, rankUp.currentStateId);
            // The popup's confirm hides its root at once, but ranger.rank only reaches 2 once
            // RunUntil has waited for it. After that, the rank-up button gives way to the find
            // button and the power counter tweens to the new power.
            Click(rankUp);
            SoldierRankUpPopupView popup = View<SoldierRankUpPopupView>();
            GameObject popupRoot = Field<GameObject>(Field<ControlledByViewPopup>(popup, "_popup"), "_root");
            Assert.True(popupRoot.activeSelf);
            Click(Field<SF_TitlePriceButton>(popup, "_confirmButton"));
            Assert.False(popupRoot.activeSelf);
            RunUntil(() => ranger.rank == 2);
            Assert.False(rankUp.gameObject.activeSelf);
            Assert.True(Field<SF_StandardButton>(sheet, "_findButton").gameObject.activeSelf);
            Assert.Equal(ranger.power, Field<TweenNumberCounter>(sheet, "_powerCounterTween").to);

            // the next soldier of the collection
            Click(Field<SF_BasicButton>(View<SwitchSoldierView>(), "_nextSoldierButton"));
            Assert.Equal(102u, player.selectedSoldierId);
            Assert.Equal("MEDIC SAM", Field<CustomText>(Field<SoldierSheetHeaderWidget>(sheet, "_headerWidget"), "_title").text);
        }
    
        [Fact]
        public void InfoCardShowsTheSoldiersBioOverviewAndStatsByParentStat()
        {
            StartToHub();
            Dispatch(new SoldierEvent(SoldierEvent.SELECT_SOLDIER, 101));
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.SOLDIER_COLLECTION));
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.SOLDIER_SHEET));
            // The sheet header is also a button, and it opens the info popup.
            Click(Field<SoldierSheetHeaderWidget>(View<SoldierSheetView>(), "_headerWidget").GetComponent<SF_BasicButton>());
            SoldierInfoSheetPopupView info = View<SoldierInfoSheetPopupView>();
            Assert.True(Field<GameObject>(Field<SoldierInfoSheetPopup>(info, "_popup"), "_root").activeSelf);
            Assert.Equal("RANGER ALEX", Field<CustomText>(info, "_titleText").text);
            // the overview of Soldier_Info on the chart (of 100), the battle stats of Combat_Stat listed under their parent stat
            RadialChartWidget chart = Field<RadialChartWidget>(info, "_radialChart");
            // Each chart part is filled to its value out of 100, so 0.7 and 0.5 correspond to 70
            // and 50.
            Assert.Equal((0.7f, 0.5f), (Field<Image[]>(chart, "_parts")[0].fillAmount, Field<Image[]>(chart, "_parts")[1].fillAmount));
            Assert.Equal("OVERVIEW_SURVIVAL", Field<CustomText[]>(chart, "_titles")[1].text);
            Dictionary<int, InfoSheetStatListWidget> lists = Field<Dictionary<int, InfoSheetStatListWidget>>(info, "_parentStatToStatList");
            // Each of the three parent stats has a stat list keyed by the parent stat's int value.
            // The Defense list holds three stat rows.
            Assert.Equal(3, lists.Count);
            Assert.Equal("STAT_DEFENSE", Field<CustomText>(lists[PSStatTypeEnum.Defense.Value()], "_parentStatRow").text);
            Assert.Equal(3, Field<Dictionary<int, InfoSheetStatRowWidget>>(lists[PSStatTypeEnum.Defense.Value()], "_statIdToStatRows").Count);
            Stat stat = Model<PlayerModel>().soldierIdToCalculatedStat[101];
            // The Offense anchor shows the calculated stat rounded to an int. For example, 42.6
            // would read 43.
            Assert.Equal(Mathf.RoundToInt(stat.psOffense).ToString(), Field<CustomText>(Field<Dictionary<int, InfoSheetStatAnkerWidget>>(info, "_ankers")[PSStatTypeEnum.Offense.Value()], "_statValue").text);
            // The popup's own close button deactivates the same root that opening made active.
            Click(Field<SF_BasicButton>(Field<SoldierInfoSheetPopup>(info, "_popup"), "_closeButton"));
            Assert.False(Field<GameObject>(Field<SoldierInfoSheetPopup>(info, "_popup"), "_root").activeSelf);
        }
    

        [Fact]
        public void TrainingPopupAsksTheCostsOfTheLevelsAndTrainsTheSoldier()
        {
            StartToHub();
            PlayerModel player = Model<PlayerModel>();
            // Raising the player to level 3 gives the ranger levels to train, since with no gain
            // the soldier's level equals the player's.
            player.GainXp(0, 3);
            // the server's player is at that level too
            ((Dictionary<string, JObject>)typeof(GameServer.Server).GetField("_players", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server))[player.id]["playerLevel"] = 3;
            Dispatch(new SoldierEvent(SoldierEvent.SELECT_SOLDIER, 101));
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.SOLDIER_COLLECTION));
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.SOLDIER_SHEET));
            var train = Field<SF_StandardButton>(View<SoldierSheetView>(), "_trainButton");
            // The train button reaches the awaited state only after RunUntil, and the popup's root
            // likewise needs RunUntil before it is active.
            RunUntil(() => train.currentStateId == 9);
            Click(train);
            SoldierTrainingPopupView popup = View<SoldierTrainingPopupView>();
            GameObject root = Field<GameObject>(popup, "_root");
            RunUntil(() => root.activeSelf);
            // the 1000 credits pay up to level 4, whose 850 XP take more training materials than the player has: two levels less
            Assert.Equal("4", Field<CustomText>(popup, "_newLevelValue").text);
            var confirm = Field<SF_TitlePriceButton>(popup, "_confirmButton");
            Assert.Equal(1, confirm.currentStateId);
            Assert.True(Field<CustomText>(popup, "_errorMessage").gameObject.activeSelf);
            // Each less click lowers the proposed level by one, going 4 → 3 → 2.
            Click(Field<SF_StandardButton>(popup, "_lessButton"));
            Click(Field<SF_StandardButton>(popup, "_lessButton"));
            Assert.Equal("2", Field<CustomText>(popup, "_newLevelValue").text);
            Assert.Equal(2, Field<SF_StandardButton>(popup, "_lessButton").currentStateId);
            Assert.Equal(3, confirm.currentStateId);
            Click(confirm);
            Assert.False(Field<GameObject>(Field<ControlledByViewPopup>(popup, "_popup"), "_root").activeSelf);
            // level 2 takes 100 XP: two materials of 50 XP and 100 credits
            RunUntil(() => player.soldierIdToSoldierProgression[101].soldierLevel == 2);
            // The single level trained costs 100 of the 1000 credits, leaving 900, and leaves two
            // of the material item in stock.
            Assert.Equal((2, 900), (player.GetItemQuantity(396414936), player.GetItemQuantity(ItemIdHelper.SOFT_CURRENCY_ID)));
            Assert.Equal("2", Field<CustomText>(View<SoldierSheetView>(), "_level").text);
        }
    

        [Fact]
        public void GearIsEquippedSlotBySlotThenItsGradeIsRaised()
        {
            StartToHub();
            PlayerModel player = Model<PlayerModel>();
            Dispatch(new SoldierEvent(SoldierEvent.SELECT_SOLDIER, 101));
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.SOLDIER_COLLECTION));
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.SOLDIER_SHEET));
            SoldierSheetView sheet = View<SoldierSheetView>();
            // There is one GearButton per slot. The equip popup view is fetched once and read
            // again in every iteration, since its subtitle changes with the slot clicked.
            GearButton[] gears = Field<GearButton[]>(sheet, "_gearButtons");
            GearEquipPopupView equip = View<GearEquipPopupView>();
            SoldierProgression ranger = player.soldierIdToSoldierProgression[101];
            // the player holds the four pieces of grade I: each slot offers to equip its own
            for (int slot = 0; slot < gears.Length; slot++)
            {
                Assert.Equal(2, gears[slot].currentStateId);
                Click(gears[slot]);
                // Slots are numbered from 1 in the subtitle, so index 0 reads GEAR SLOT 1.
                Assert.Equal("GEAR SLOT " + (slot + 1), Field<CustomText>(equip, "_subTitle").text);
                Click(Field<SF_StandardButton>(equip, "_equipButton"));
                // The slot is only equipped after RunUntil, and only then does its button go from
                // state 2 to 4.
                RunUntil(() => ranger.IsSlotEquipped(slot));
                Assert.Equal(4, gears[slot].currentStateId);
            }
            // With every slot filled, the player has none of item 3001 left.
            Assert.Equal(0, player.GetItemQuantity(3001));

            // all four equipped: the grade goes up to II, its slots empty again
            var upgrade = Field<SF_BasicButton>(sheet, "_upgradeModsButton");
            Click(upgrade);
            GearGradeUpPopupView gradeUp = View<GearGradeUpPopupView>();
            Assert.Equal(("I", "II"), (Field<CustomText>(gradeUp, "_oldGrade").text, Field<CustomText>(gradeUp, "_newGrade").text));
            Click(Field<SF_TitlePriceButton>(gradeUp, "_confirmButton"));
            // gearLevel counts from 0, so 1 is shown as grade II. The grade-up also resets
            // slotEquipped to 0 and hides the upgrade button.
            RunUntil(() => ranger.gearLevel == 1);
            Assert.Equal(0, ranger.slotEquipped);
            Assert.Equal("II", Field<CustomText>(sheet, "_gearLevel").text);
            Assert.False(upgrade.gameObject.activeSelf);
        }
    }
}
