/*
 * Checks the HUB tutorial. The constructor registers the HUB and tutorial views and adds a SETUP
 * hook for the HUB view that turns its soldiers button into a static tutorial element. The test
 * clears the stored tutorial progress and starts in the HUB, where it finds chain 9701 running
 * with its text box, mask and a single focus zone. One tap on the button then ends the tutorial,
 * records it in PlayerPrefs and moves the app to the soldier collection.
 */
using System.Collections.Generic;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Type;
using CyneTor.Type.Enum;
using CyneTor.View;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Screens
{
    /// <summary>A tutorial shown in the HUB on the soldiers button, ended by its tap.</summary>
    public class TutorialTests : ScreenTest
    {
        public TutorialTests()
        {
            scenes[SceneHelper.HUB_SCENE_NAME] = new List<System.Type> { typeof(HUBView) };
            scenes[SceneHelper.TUTORIAL_SCENE_NAME] = new List<System.Type> { typeof(TutorialTextBoxView), typeof(TutorialPointerView), typeof(TutorialCanvasMaskView) };
            // the soldiers button of the HUB is a tutorial element whose taps the button manager reports
            SETUP[typeof(HUBView)] = hub =>
            {
                GameObject button = Field<SF_StandardIconButton>(hub, "_soldierButton").gameObject;
                button.AddComponent<RegisterButtonView>();
                TutorialElementView element = button.AddComponent<TutorialElementView>();
                // The button's own RectTransform is the element's only hit zone, which is why
                // focusHitZones later holds a single entry.
                element.prefix = "HUB_SOLDIERS";
                element.isStatic = true;
                element.hitZones.Add((RectTransform)button.transform);
            };
        }

        [Fact]
        public void TheHubTutorialPointsAtTheSoldiersButtonUntilItIsTapped()
        {
            // Removing the Tutorials key makes the chain start as unseen. After the tap, the same
            // key holds 9701.
            PlayerPrefs.DeleteKey("Tutorials");
            StartToHub();
            PlayerModel player = Model<PlayerModel>();
            Assert.Equal(9701u, player.currentTutorial.chainId);
            TutorialTextBoxView textBox = View<TutorialTextBoxView>();
            Assert.True(Field<GameObject>(textBox, "_root").activeSelf);
            Assert.Equal("Your soldiers wait for you: open the collection.", Field<Text>(textBox, "_text").text);
            Assert.True(Field<GameObject>(View<TutorialCanvasMaskView>(), "_mask").activeSelf);
            Assert.Single(Model<TutorialModel>().focusHitZones);

            Click(Field<SF_StandardIconButton>(View<HUBView>(), "_soldierButton"));
            Assert.Null(player.currentTutorial);
            Assert.False(Field<GameObject>(textBox, "_root").activeSelf);
            Assert.Contains("9701", PlayerPrefs.GetString("Tutorials"));
            Assert.Equal((int)ApplicationStateEnum.SOLDIER_COLLECTION, state);
        }
    }
}
