using System.Collections.Generic;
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
    /// <summary>Finding an item, the campaign's missions and chapters, the team and orders before a battle (J6, J7, J9).</summary>
    public class CampaignTests : ScreenTest
    {
        public CampaignTests()
        {
            scenes[SceneHelper.FIND_ITEM_SCENE_NAME] = new List<System.Type> { typeof(FindItemView) };
            scenes[SceneHelper.MISSION_CHOICE_SCENE_NAME] = new List<System.Type> { typeof(PVEMissionChoiceView) };
            scenes[SceneHelper.POPUPS_SCENE_NAME].AddRange(new[] { typeof(SimulationPopupView), typeof(ChapterRewardPopUpView) });
        }

        [Fact]
        public void FindingTokensListsTheMissionsThatDropThemAndLeadsToTheirFight()
        {
            StartToHub();
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.SOLDIER_COLLECTION));
            Dispatch(new ItemEvent(ItemEvent.FIND_ITEM, 1102));
            RunUntil(() => state == (int)ApplicationStateEnum.FIND_ITEM);
            EngineLoop.RunFrames(2);
            FindItemView find = View<FindItemView>();
            Assert.True(Field<GameObject>(find, "_root").activeSelf);
            // mission 1.1 drops the medic's tokens at its first clear
            List<FindItemPVETileWidget> missions = Field<List<FindItemPVETileWidget>>(Field<PVEFindItemTilePoolWidget>(find, "_PVETilePool"), "_tiles");
            Assert.Single(missions, tile => tile.gameObject.activeSelf);
            Click(missions[0].fightButton);
            Assert.Equal((int)ApplicationStateEnum.PICK_TEAM_ORDER_CAMPAIGN, state);
            Assert.Equal(5101u, Model<CampaignModel>().currentMissionConfig.missionId);
        }

        [Fact]
        public void MissionChoiceShowsTheChapterAndLeadsToTheFight()
        {
            StartToHub();
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.PVE_MISSION_CHOICE));
            PVEMissionChoiceView choice = View<PVEMissionChoiceView>();
            Assert.True(Field<GameObject>(choice, "_root").activeSelf);
            // the first mission of chapter 1 is open; 60 energy pay its fight (6), it has no three stars to be cleared
            DetailedPVEMissionTileWidget detailed = Field<MissionCarrouselWidget>(choice, "_carrouselWidget").detailedMissionTile;
            Assert.Equal(5101u, Model<CampaignModel>().currentMissionConfig.missionId);
            Assert.Equal((int)DetailedPVEMissionTileWidget.DetailedPVETileStateEnum.FIGHT_OK, detailed.fightButton.currentStateId);
            Assert.Equal((int)DetailedPVEMissionTileWidget.DetailedPVETileStateEnum.CLEAR_LOCKED, detailed.clearButton.currentStateId);
            Click(detailed.fightButton);
            Assert.Equal((int)ApplicationStateEnum.PICK_TEAM_ORDER_CAMPAIGN, state);
            Back();
            Assert.Equal((int)ApplicationStateEnum.PVE_MISSION_CHOICE, state);

            // three stars: the clear button opens the simulation popup
            Model<PlayerModel>().missionIdToObjectives[5101] = 7;
            Back();
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.PVE_MISSION_CHOICE));
            Assert.Equal((int)DetailedPVEMissionTileWidget.DetailedPVETileStateEnum.CLEAR, detailed.clearButton.currentStateId);
            Click(detailed.clearButton);
            Assert.True(Field<GameObject>(Field<ControlledByViewPopup>(View<SimulationPopupView>(), "_popup"), "_root").activeSelf);
        }
    }
}
