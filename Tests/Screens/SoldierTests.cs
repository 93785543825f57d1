using System.Collections.Generic;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Tool;
using CyneTor.Type;
using CyneTor.Type.Enum;
using CyneTor.View;
using CyneTor.Widget;
using UnityEngine;
using ValmetecHistory.Event;
using Xunit;

namespace Tests.Screens
{
    /// <summary>The soldier collection and the soldier sheet with its popups (J4, J5).</summary>
    public class SoldierTests : ScreenTest
    {
        public SoldierTests()
        {
            scenes[SceneHelper.SOLDIER_COLLECTION_SCREEN_SCENE_NAME] = new List<System.Type> { typeof(SoldierCollectionView) };
            scenes[SceneHelper.SOLDIER_SHEET_SCREEN_SCENE_NAME] = new List<System.Type> { typeof(SoldierSheetView), typeof(SwitchSoldierView) };
            scenes[SceneHelper.POPUPS_SCENE_NAME].AddRange(new[] { typeof(SoldierFilterPopupView), typeof(SoldierRankUpPopupView), typeof(SoldierTrainingPopupView) });
        }

        [Fact]
        public void CollectionSortsFiltersAndOpensASoldier()
        {
            StartToHub();
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.SOLDIER_COLLECTION));
            SoldierCollectionView collection = View<SoldierCollectionView>();
            PlayerModel player = Model<PlayerModel>();
            List<SoldierCollectionTileWidget> tiles = Field<List<SoldierCollectionTileWidget>>(Field<CollectionTilePoolWidget>(collection, "_tilePool"), "_tiles");
            Assert.Equal(new List<uint> { 101, 102 }, player.sortedSoldierIds);
            Assert.Equal(2, tiles.Count);
            Assert.Equal("ALEX", Field<CustomText>(tiles[0], "_nameText").text);
            Assert.False(Field<GameObject>(tiles[1], "_lockFeedback").activeSelf == false);

            // by first name, then by power again
            SwitchPanelWidget sorting = Field<SwitchPanelWidget>(collection, "_sortingSwitchWidget");
            SF_SwitchButton[] switches = sorting.GetComponentsInChildren<SF_SwitchButton>();
            Click(switches[1]);
            Assert.Equal(SoldierSortingEnum.NAME, player.soldierCollectionSortingType);
            Assert.Equal((int)SF_AbstractStateButton.StateEnum.Selected, switches[1].currentStateId);
            Click(switches[0]);
            Assert.Equal(new List<uint> { 101, 102 }, player.sortedSoldierIds);

            // the filter popup keeps the unlocked soldiers only
            Click(Field<SF_StandardButton>(collection, "_filterButton"));
            SoldierFilterPopupView filter = View<SoldierFilterPopupView>();
            Click(Field<SF_BasicButton>(Field<CheckBoxWidget>(filter, "_unlockedOnlyCheckboxWidget"), "_button"));
            Click(Field<SF_StandardButton>(filter, "_validButton"));
            Assert.Equal(new List<uint> { 101 }, player.sortedSoldierIds);
            Assert.False(tiles[1].gameObject.activeSelf);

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
            player.AddItems(1102, Model<SoldiersModel>().GetNextRankTokenCost(medic));
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.SOLDIER_COLLECTION));
            SoldierCollectionTileWidget tile = Field<List<SoldierCollectionTileWidget>>(Field<CollectionTilePoolWidget>(View<SoldierCollectionView>(), "_tilePool"), "_tiles")[0];
            // an unlockable soldier comes first
            Assert.Equal(new List<uint> { 102, 101 }, player.sortedSoldierIds);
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
    }
}
