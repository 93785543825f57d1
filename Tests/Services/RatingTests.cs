/*
 * These tests drive the rating service from the hub and check its popups, answers and stored
 * flags. The constructor registers the question and confirmation popups for the PopUps scene and
 * deletes the three PlayerPrefs keys, so no earlier answer or survey flag stops a popup from
 * opening. The first test sends the end of a won mission's reward screen, answers the question
 * with a star and then checks that the same signal does not ask again. The second test wins
 * missions until the questionnaire is offered, then captures console output while validating, to
 * find the opened address. Each test deletes the keys again before it ends.
 */
using System.Collections.Generic;
using System.IO;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Tool;
using CyneTor.Type;
using CyneTor.Widget;
using Tests.Screens;
using UnityEngine;
using Xunit;
using StandardConfirmationPopup = CyneTor.Type.StandardConfirmationPopup;

namespace Tests.Services
{
    /// <summary>The rating service's question and questionnaire prompts, with the popups of the PopUps scene.</summary>
    public class RatingTests : ScreenTest
    {
        /// <summary>
        /// Mission ids given to the service: the survey one through WinMission, and the question
        /// one through the mission event and the third key.
        /// </summary>
        private const uint SURVEY_MISSION = 3347621423, QUESTION_MISSION = 2362192620;
        /// <summary>
        /// KEYS[2] is built from QUESTION_MISSION, so the answer to that mission's question can be
        /// read back under it.
        /// </summary>
        private static readonly string[] KEYS = { "TCSF_Survey", "TCSF_Rating_Population", "TCSF_Rating_LIVETEST1_" + QUESTION_MISSION };

        public RatingTests()
        {
            // Both popups are given their ids and listed for the PopUps scene, because these tests
            // open both of them.
            POPUP_IDS[typeof(InGameQuestionPopup)] = 19;
            POPUP_IDS[typeof(StandardConfirmationPopup)] = 22;
            scenes[SceneHelper.POPUPS_SCENE_NAME].AddRange(new[] { typeof(InGameQuestionPopup), typeof(StandardConfirmationPopup) });
            foreach (string key in KEYS) PlayerPrefs.DeleteKey(key);
        }

        [Fact]
        public void TheRatingPopulationIsAskedOnceAtATriggerAndItsAnswerIsKept()
        {
            // Set before the game starts, so the player already counts as part of the rating
            // population when the question trigger arrives.
            PlayerPrefs.SetInt("TCSF_Rating_Population", 1);
            StartToHub();
            var answers = new List<int>();
            // Collects each answer's result, so the test can check that exactly one answer was
            // sent.
            Service<RatingService>().ratingQuestionAnswered.Bind((id, result) => answers.Add(result));
            InGameQuestionPopup popup = View<InGameQuestionPopup>();
            GameObject root = Field<GameObject>(popup, "_root");

            // the end of the reward screen of a won mission that a question names, as the reward view signals it
            Dispatch(new CampaignEvent(CampaignEvent.UPDATE_CHAPTER, 5003));
            // The chapter is set first and then the mission, so the service knows which mission
            // the reward screen closes; that mission is the one the question names.
            Dispatch(new CampaignEvent(CampaignEvent.UPDATE_MISSION, QUESTION_MISSION));
            Model<UIModel>().rewardScreenSequenceEnded.Execute(true);
            EngineLoop.RunFrames(5);
            Assert.True(root.activeInHierarchy);
            Assert.Equal("Was this mission fun?", Field<CustomText>(popup, "_question").text);
            RatingStarWidget[] stars = Field<RatingStarWidget[]>(Field<SF_RatingWidget>(popup, "_ratingWidget"), "_stars");
            // The star at index 3 is clicked, and the answer that follows is 3, both in the bound
            // list and under KEYS[2].
            Click(Field<SF_BasicButton>(stars[3], "_button"));
            Click(Field<SF_StandardButton>(popup, "_validateButton"));
            // Gives the popup's closing 30 frames to finish before its root is checked.
            EngineLoop.RunFrames(30);
            Assert.False(root.activeInHierarchy);
            Assert.Equal(new List<int> { 3 }, answers);
            Assert.Equal(3, PlayerPrefs.GetInt(KEYS[2]));

            // The same trigger a second time leaves the popup closed, because that mission's
            // answer is already stored.
            Model<UIModel>().rewardScreenSequenceEnded.Execute(true);
            EngineLoop.RunFrames(5);
            Assert.False(root.activeInHierarchy);
            foreach (string key in KEYS) PlayerPrefs.DeleteKey(key);
        }

        [Fact]
        public void TheQuestionnaireIsOfferedAfterTheSurveyMissionAndOpensWithThePlayersId()
        {
            StartToHub();
            RatingService rating = Service<RatingService>();
            // Winning other missions must leave the survey trigger off.
            WinMission(5001, 5101);
            WinMission(5001, 5102);
            Assert.False(rating.canDisplaySurveyFromTrigger);
            // Only the survey mission turns both flags on and stores 1 under KEYS[0].
            WinMission(5003, SURVEY_MISSION);
            Assert.True(rating.canDisplaySurveyFromTrigger && rating.canDisplaySurveyFromButton);
            Assert.Equal(1, PlayerPrefs.GetInt(KEYS[0]));

            // the reward screen's end offers it
            bool closed = false;
            // Showing the popup uses up the trigger flag, and the callback records that the popup
            // was closed.
            rating.ShowSurveyPopup(() => closed = true);
            EngineLoop.RunFrames(5);
            Assert.False(rating.canDisplaySurveyFromTrigger);
            StandardConfirmationPopup popup = View<StandardConfirmationPopup>();
            Assert.Equal("Questionnaire", Field<CustomText>(popup, "_title").text);
            var console = new StringWriter();
            TextWriter output = System.Console.Out;
            // Console output is redirected only for the validate click and is restored before the
            // asserts run, so the OpenURL line can be searched in the captured text.
            System.Console.SetOut(console);
            Click(Field<SF_StandardButton>(popup, "_validateButton"));
            System.Console.SetOut(output);
            Assert.True(closed);
            // The address must end with the player's GUID, read from PlayerPrefs.
            Assert.Contains("OpenURL https://survey.example/jfe/form/SURVEY_FORM_ID?UID=" + PlayerPrefs.GetString("GUID"), console.ToString());
            foreach (string key in KEYS) PlayerPrefs.DeleteKey(key);
        }
    }
}
