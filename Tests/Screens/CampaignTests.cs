/*
 * Plays the campaign screens end to end on top of ScreenTest. Each test starts at the hub, changes
 * the application state by dispatching events, and checks views through their named fields. The
 * constructor maps each scene these states load to the view types it holds. Clicks go through the
 * real buttons, and server work is awaited with RunUntil, so energy, gold and rewards are checked
 * after the server has applied them. Battles are not played: results are set directly through
 * WinMission and BattleModel's fields.
 */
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
    /// <summary>Finding an item, the campaign's missions and chapters, the team and orders before a battle.</summary>
    public class CampaignTests : ScreenTest
    {
        public CampaignTests()
        {
            scenes[SceneHelper.FIND_ITEM_SCENE_NAME] = new List<System.Type> { typeof(FindItemView) };
            scenes[SceneHelper.MISSION_CHOICE_SCENE_NAME] = new List<System.Type> { typeof(PVEMissionChoiceView) };
            scenes[SceneHelper.PICK_TEAM_ORDER_SCREEN_SCENE_NAME] = new List<System.Type> { typeof(PickTeamOrderView) };
            scenes[SceneHelper.REWARD_SCENE_NAME] = new List<System.Type> { typeof(RewardView) };
            // The popup scene already has an entry, so these four views are appended to its list
            // instead of replacing it.
            scenes[SceneHelper.POPUPS_SCENE_NAME].AddRange(new[] { typeof(SimulationPopupView), typeof(PickOrderView), typeof(ChapterRewardPopUpView), typeof(NewSoldierAvailablePopupView) });
        }

        [Fact]
        public void FindingTokensListsTheMissionsThatDropThemAndLeadsToTheirFight()
        {
            StartToHub();
            // The find-item request for 1102 is made from the soldier collection state; RunUntil
            // waits for FIND_ITEM, and two more frames pass before the root is checked.
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.SOLDIER_COLLECTION));
            Dispatch(new ItemEvent(ItemEvent.FIND_ITEM, 1102));
            RunUntil(() => state == (int)ApplicationStateEnum.FIND_ITEM);
            EngineLoop.RunFrames(2);
            FindItemView find = View<FindItemView>();
            Assert.True(Field<GameObject>(find, "_root").activeSelf);
            // mission 1.1 drops the medic's tokens at its first clear
            List<FindItemPVETileWidget> missions = Field<List<FindItemPVETileWidget>>(Field<PVEFindItemTilePoolWidget>(find, "_PVETilePool"), "_tiles");
            // Exactly one tile of the pool is active, and its fight button goes to team picking
            // with the mission it lists, 5101, made current.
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
            // Fighting goes to team picking, and Back returns to the mission choice, so the same
            // screen is reused below.
            Click(detailed.fightButton);
            Assert.Equal((int)ApplicationStateEnum.PICK_TEAM_ORDER_CAMPAIGN, state);
            Back();
            Assert.Equal((int)ApplicationStateEnum.PVE_MISSION_CHOICE, state);

            // three stars: the clear button opens the simulation popup
            Model<PlayerModel>().missionIdToObjectives[5101] = 7;
            // A second Back leaves the mission choice. Only on re-entering it, with the objectives
            // already set, is the clear button checked for CLEAR.
            Back();
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.PVE_MISSION_CHOICE));
            Assert.Equal((int)DetailedPVEMissionTileWidget.DetailedPVETileStateEnum.CLEAR, detailed.clearButton.currentStateId);
            Click(detailed.clearButton);
            // The simulation popup has its own ControlledByViewPopup, whose root shows that it is
            // open.
            Assert.True(Field<GameObject>(Field<ControlledByViewPopup>(View<SimulationPopupView>(), "_popup"), "_root").activeSelf);
        }
    
        [Fact]
        public void TeamAndOrdersArePickedThenTheBattleIsPrepared()
        {
            StartToHub();
            // The mission is set by event first, and then the screens are entered in order,
            // mission choice before team picking.
            Dispatch(new CampaignEvent(CampaignEvent.UPDATE_MISSION, 5101));
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.PVE_MISSION_CHOICE));
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.PICK_TEAM_ORDER_CAMPAIGN));
            PickTeamOrderView pick = View<PickTeamOrderView>();
            Assert.True(Field<GameObject>(pick, "_root").activeSelf);
            // the campaign's saved team and orders fill the slots: the fight is open
            Assert.Equal(new Dictionary<uint, int> { { 101, 0 } }, Field<Dictionary<uint, int>>(pick, "_team"));
            SF_SelectOrderButton[] orders = Field<SF_SelectOrderButton[]>(pick, "_orderButtons");
            Assert.All(orders, order => Assert.Equal((int)SF_AbstractStateButton.StateEnum.Enabled, order.currentStateId));
            var fight = Field<SF_TitlePriceButton>(pick, "_fightButton");
            Assert.Equal(3, fight.currentStateId);

            // Clicking the second order slot opens the order picker for index 1, and its close
            // button hides the popup again.
            Click(orders[1]);
            PickOrderView pickOrder = View<PickOrderView>();
            GameObject orderPopup = Field<GameObject>(Field<ControlledByViewPopup>(pickOrder, "_popup"), "_root");
            Assert.True(orderPopup.activeSelf);
            Assert.Equal(1, Model<OrdersModel>().currentSelectingOrderIndex);
            Click(Field<SF_BasicButton>(pickOrder, "_closeButton"));
            Assert.False(orderPopup.activeSelf);

            // the fight: team, leader and orders saved, the battle prepared by the server, which takes the entry price
            Click(fight);
            // The state becomes BATTLE on the click, before the server has answered. Energy falls
            // from 60 to 54 (the fight's price of 6) once it has, and the campaign tactic names
            // soldier 101 as leader.
            Assert.Equal((int)ApplicationStateEnum.BATTLE, state);
            RunUntil(() => Model<PlayerModel>().GetItemQuantity(ItemIdHelper.ENERGY_ID) == 54);
            Assert.Equal(101u, Model<PlayerModel>().gameModeToPlayerTactic[CyneTor.Enum.GameModeEnum.CAMPAIGN].leaderSoldierId);
        }
    
        [Fact]
        public void ADefeatShowsItsTitleThenItsRewardScreenAndContinuesToTheMissions()
        {
            StartToHub();
            // The states a player passes through on the way to a battle are entered in order, so
            // the reward state is entered from BATTLE.
            foreach (ApplicationStateEnum next in new[] { ApplicationStateEnum.PVE_MISSION_CHOICE, ApplicationStateEnum.PICK_TEAM_ORDER_CAMPAIGN, ApplicationStateEnum.BATTLE })
            {
                Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)next));
            }
            // the battle lost, its MVP as the battle recap gives it
            BattleModel battle = Model<BattleModel>();
            // The reward view reads this result: a loss, with soldier 201 of the red team as MVP.
            battle.battleWon = false;
            battle.mvpCharacterRecap = new CharacterRecap { soldierConfig = Model<SoldiersModel>().soldierConfigs[201], teamName = TeamHelper.RED };
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.REWARD_BATTLE_PVE));
            RewardView reward = View<RewardView>();
            Assert.Equal("DEFEAT", Field<CustomText>(reward, "_bigTitle").text);
            Assert.True(Field<GameObject>(reward, "_rootDefeatBackgroundScreen").activeSelf);
            // A defeat goes from its title to the reward screen after one wait of 190 frames,
            // while a victory shows the objectives screen first. Here the defeat block and the
            // MVP's name show, and continue returns to the missions.
            EngineLoop.RunFrames(190);
            Assert.True(Field<GameObject>(reward, "_rootRewardScreen").activeSelf);
            Assert.True(Field<GameObject>(reward, "_defeatBlock").activeSelf);
            Assert.Equal("GRUNT ENEMY", Field<CustomText>(reward, "_mvpName").text);
            Click(Field<SF_StandardButton>(reward, "_continueButton"));
            Assert.Equal((int)ApplicationStateEnum.PVE_MISSION_CHOICE, state);
        }
    

        [Fact]
        public void ACompletedChapterGivesItsRewardFromTheCompletionPanel()
        {
            StartToHub();
            // both missions of chapter 1 won with their three objectives, as the battle's end reports them
            foreach (uint mission in new uint[] { 5101, 5102 })
            {
                // Each mission is won in chapter 5001, and its progression is dispatched with 7,
                // the value the three-star case above writes.
                WinMission(5001, mission);
                Dispatch(new CampaignProgressionEvent(CampaignEvent.UPDATE_PROGRESSION, 7));
            }
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.PVE_MISSION_CHOICE));
            // the screen opens on chapter 2, the first not completed; back to chapter 1
            PVEMissionChoiceView choice = View<PVEMissionChoiceView>();
            Assert.Equal(5003u, Model<CampaignModel>().selectedChapterId);
            Click(Field<List<ChapterButton>>(choice, "_chapterButtons")[0]);
            CompletionPanelWidget completion = Field<CompletionPanelWidget>(choice, "_chapterCompletion");
            SF_StandardIconButton claim = Field<SF_StandardIconButton>(completion, "_claimButton");
            // 6/6 counts three objectives for each of the two missions, and the claim button is
            // CLAIMABLE before the click.
            Assert.Equal("6/6", Field<CustomText>(completion, "_completionText").text);
            Assert.Equal(SF_StandardIconButton.ShowButtonState.CLAIMABLE, claim.currentStateId);
            Click(claim);
            // the normal chapters, the first one to claim: its reward of 20 gold
            ChapterRewardPopUpView rewards = View<ChapterRewardPopUpView>();
            Assert.True(Field<GameObject>(Field<ControlledByViewPopup>(rewards, "_popup"), "_root").activeSelf);
            // The popup lists two chapter entries. The first, chapter 5001's as the rewarded list
            // shows after the click, has its button in the claim state.
            List<GameObject> chapters = Field<List<GameObject>>(Field<ObjectiveListWidget>(rewards, "_objectiveListWidget"), "_objectives");
            Assert.Equal(2, chapters.Count);
            SF_StandardButton collect = Field<SF_StandardButton>(chapters[0].GetComponent<ObjectiveWidget>(), "_button");
            Assert.Equal((int)SF_StandardButton.ButtonEnabledStates.CLAIM_EVENT, collect.currentStateId);
            PlayerModel player = Model<PlayerModel>();
            int gold = player.GetItemQuantity(ItemIdHelper.HARD_CURRENCY_ID);
            // Gold is read before the click, and the reward lands only after the server answers,
            // hence RunUntil on the rewarded chapters. Afterwards the collect button is hidden,
            // and the completion panel shows its completed view.
            Click(collect);
            RunUntil(() => player.chapterIdRewarded.Contains(5001));
            Assert.Equal(gold + 20, player.GetItemQuantity(ItemIdHelper.HARD_CURRENCY_ID));
            Assert.False(collect.gameObject.activeSelf);
            Assert.True(Field<GameObject>(completion, "_completedPanel").activeSelf);
        }
    

        [Fact]
        public void AClearedMissionIsSimulatedAndItsLootShownInTheSimulationPopup()
        {
            StartToHub();
            // Winning 5101 with progression 7 opens its clear button, as the three-star case above
            // shows.
            WinMission(5001, 5101);
            Dispatch(new CampaignProgressionEvent(CampaignEvent.UPDATE_PROGRESSION, 7));
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.PVE_MISSION_CHOICE));
            MissionCarrouselWidget carrousel = Field<MissionCarrouselWidget>(View<PVEMissionChoiceView>(), "_carrouselWidget");
            // The first mission tile is clicked so that it becomes the detailed one before its
            // clear button is used.
            Click(carrousel.GetMissionTile(0).GetComponent<SF_BasicButton>());
            Click(carrousel.detailedMissionTile.clearButton);
            SimulationPopupView simulation = View<SimulationPopupView>();
            ItemPoolWidget rewards = Field<ItemPoolWidget>(simulation, "_rewardList");
            // The reward list stays hidden until a simulation has run.
            Assert.False(rewards.gameObject.activeSelf);
            PlayerModel player = Model<PlayerModel>();
            int energy = player.GetItemQuantity(ItemIdHelper.ENERGY_ID);
            // The first clear option costs the fight's 6 energy. The active reward tiles match the
            // battle rewards that the simulation stored, and the state is still the mission choice
            // at the end.
            Click(Field<SF_TitlePriceButton>(simulation, "_clearButton1"));
            // its loot listed in the popup itself: no view follows the simulation's reward state (15), which nothing enters
            RunUntil(() => rewards.gameObject.activeSelf);
            Assert.Equal(energy - 6, player.GetItemQuantity(ItemIdHelper.ENERGY_ID));
            Assert.Equal(Model<RewardModel>().battleRewards.Count, Field<List<ItemTileWidget>>(rewards, "_tiles").FindAll(tile => tile.gameObject.activeSelf).Count);
            Assert.Equal((int)ApplicationStateEnum.PVE_MISSION_CHOICE, state);
        }
    

        [Fact]
        public void AVictoryShowsItsObjectivesThenItsLootAndOffersTheSoldierItsTokensUnlock()
        {
            StartToHub();
            WinMission(5001, 5101);
            foreach (ApplicationStateEnum next in new[] { ApplicationStateEnum.PVE_MISSION_CHOICE, ApplicationStateEnum.PICK_TEAM_ORDER_CAMPAIGN, ApplicationStateEnum.BATTLE })
            {
                Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)next));
            }
            BattleModel battle = Model<BattleModel>();
            // A win with soldier 101 of the blue team as MVP: the title reads VICTORY, and the
            // defeat background stays hidden.
            battle.battleWon = true;
            battle.mvpCharacterRecap = new CharacterRecap { soldierConfig = Model<SoldiersModel>().soldierConfigs[101], teamName = TeamHelper.BLUE };
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.REWARD_BATTLE_PVE));
            RewardView reward = View<RewardView>();
            Assert.Equal("VICTORY", Field<CustomText>(reward, "_bigTitle").text);
            Assert.False(Field<GameObject>(reward, "_rootDefeatBackgroundScreen").activeSelf);
            // the three objectives, then the loot of the mission: the medic's tokens, XP and credits
            EngineLoop.RunFrames(190);
            Assert.True(Field<GameObject>(reward, "_resultScreen").activeSelf);
            // A victory takes two waits of 190 frames, one for the objectives screen and one for
            // the reward screen, where a defeat takes one.
            EngineLoop.RunFrames(190);
            Assert.True(Field<GameObject>(reward, "_rootRewardScreen").activeSelf);
            Assert.True(Field<GameObject>(reward, "_victoryBlock").activeSelf);
            Assert.Equal("RANGER ALEX", Field<CustomText>(reward, "_mvpName").text);
            // Every battle reward shows as an active tile in the reward list.
            Assert.Equal(Model<RewardModel>().battleRewards.Count, Field<List<ItemTileWidget>>(Field<ItemPoolWidget>(reward, "_rewardList"), "_tiles").FindAll(tile => tile.gameObject.activeSelf).Count);

            // the medic's ten tokens make it available: its popup, then back to the missions
            Click(Field<SF_StandardButton>(reward, "_continueButton"));
            // Continue shows the new-soldier popup with 10/10 tokens, and closing it leaves the
            // state at the mission choice.
            NewSoldierAvailablePopupView available = View<NewSoldierAvailablePopupView>();
            GameObject popup = Field<GameObject>(Field<NewSoldierAvailablePopup>(available, "_popup"), "_root");
            Assert.True(popup.activeSelf);
            Assert.Equal("10/10", Field<CustomText>(available, "_tokenAmount").text);
            Click(Field<SF_BasicButton>(available, "_closeButton"));
            Assert.False(popup.activeSelf);
            Assert.Equal((int)ApplicationStateEnum.PVE_MISSION_CHOICE, state);
        }
    }
}
