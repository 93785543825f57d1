/*
 * Checks how the game shows network activity. A soldier request raises the busy indicator until
 * its answer arrives. A refused request opens an informative popup whose button restarts the game
 * into the HUB context. A lost connection opens a popup whose button retries. The tests dispatch
 * soldier events and wait with RunUntil on the popup's root, the soldier's rank or the active
 * scene, since answers arrive over frames.
 */
using System.Collections.Generic;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Tool;
using CyneTor.Type;
using CyneTor.View;
using Jalratix;
using StandardInformativePopup = CyneTor.Type.StandardInformativePopup;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Screens
{
    /// <summary>The busy indicator and the network errors popup.</summary>
    public class NetworkTests : ScreenTest
    {
        public NetworkTests()
        {
            // The informative popup type gets an id in POPUP_IDS, and its view joins the
            // connection error view in the popups scene.
            POPUP_IDS[typeof(StandardInformativePopup)] = 20;
            scenes[SceneHelper.INGAME_LOADING] = new List<System.Type> { typeof(InGameLoadingView) };
            scenes[SceneHelper.POPUPS_SCENE_NAME].AddRange(new[] { typeof(NetworkConnectionErrorView), typeof(StandardInformativePopup) });
        }

        [Fact]
        public void AnActivityShowsTheBusyIndicatorUntilItsAnswer()
        {
            StartToHub();
            GameObject busy = Field<GameObject>(View<InGameLoadingView>(), "_root");
            SoldierProgression ranger = Model<PlayerModel>().soldierIdToSoldierProgression[101];
            // The upgrade goes through the current context's dispatcher, and the indicator is
            // already up when Dispatch returns, before any frame runs.
            current.dispatcher.Dispatch(new SoldierEvent(SoldierEvent.UPGRADE_SOLDIER_RANK, 101));
            Assert.True(busy.activeSelf);
            // Rank 2 shows the answer was applied; the indicator must be down by then.
            RunUntil(() => ranger.rank == 2);
            Assert.False(busy.activeSelf);
        }

        [Fact]
        public void ARefusedActivityOffersToRestartTheGame()
        {
            StartToHub();
            // the server has none of the medic's tokens: it refuses the unlock
            Dispatch(new SoldierEvent(SoldierEvent.UNLOCK_SOLDIER, 102));
            StandardInformativePopup popup = View<StandardInformativePopup>();
            GameObject root = Field<GameObject>(popup, "_root");
            RunUntil(() => root.activeSelf);
            Assert.Equal("Game desynchronization", Field<CustomText>(popup, "_title").text);
            // The error popup replaces the busy indicator rather than showing over it.
            Assert.False(Field<GameObject>(View<InGameLoadingView>(), "_root").activeSelf);
            Click(Field<SF_StandardButton>(popup, "_validateButton"));
            Assert.False(root.activeSelf);
            RunUntil(() => SceneManager.GetActiveScene().name == SceneHelper.HUB_CONTEXT);
        }

        [Fact]
        public void ALostConnectionIsRetriedFromThePopup()
        {
            StartToHub();
            // Disposing the server leaves the request unanswered, which the game reports as a lost
            // connection.
            server.Dispose();
            Dispatch(new SoldierEvent(SoldierEvent.UPGRADE_SOLDIER_RANK, 101));
            StandardInformativePopup popup = View<StandardInformativePopup>();
            GameObject root = Field<GameObject>(popup, "_root");
            RunUntil(() => root.activeSelf);
            Assert.Equal("Connection lost", Field<CustomText>(popup, "_title").text);
            // the retry sends the request again: still no answer, the popup comes back
            int shown = 0;
            // The counter is bound only after the first popup, so shown counts the popup coming
            // back after the retry.
            PopupManager.instance.currentPopupChanged.Bind(view => shown++);
            Click(Field<SF_StandardButton>(popup, "_validateButton"));
            RunUntil(() => shown == 1 && root.activeSelf);
        }
    }
}
