/*
 * These tests check the tracking events that the tracking service puts into RennovioManager's
 * sentEvents list. Last gets the newest event with a given name and parses its JSON body. Click
 * builds a small button under a name and clicks it, and that name is what the event reports as the
 * clicked button. The test then follows a hub button, a state change and a soldier rank upgrade
 * through the events they send.
 */
using System.Collections.Generic;
using CyneTor.Event;
using CyneTor.Type.Enum;
using Jalratix;
using Newtonsoft.Json.Linq;
using RennoVio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ValmetecHistory.Event;
using Xunit;

namespace Tests.Services
{
    /// <summary>The tracking service sends the game's signals to the RennoVio stand-in.</summary>
    public class TrackingTests : ServiceTest
    {
        private static JObject Last(string name)
        {
            // FindLast returns a default pair, with a null key, when nothing matches, so the key
            // check below is what detects an event that was never sent.
            KeyValuePair<string, string> sent = RennovioManager.Instance.sentEvents.FindLast(e => e.Key == name);
            Assert.True(sent.Key == name, name + " not sent");
            return JObject.Parse(sent.Value);
        }

        private static void Click(string name)
        {
            var go = new GameObject(name);
            go.AddComponent<Image>();
            // The button is given a child Label text along with its Image.
            new GameObject("Label").AddComponent<Text>().transform.SetParent(go.transform);
            // The click is made at the zero position; the object's name is what comes back as
            // ui_button.
            go.AddComponent<StandardButton>().OnPointerClick(new PointerEventData { pressPosition = Vector2.zero, position = Vector2.zero });
        }

        [Fact]
        public void ScreensUpgradesAndItemsAreTrackedUnderTheStatesDeclaredNames()
        {
            StartGame();
            Click("Start");
            JObject ui = Last("UI_SCENE");
            Assert.Equal(("HUB", "NETWORK_CONNECTION", "Start"), ((string)ui["ui_application_state"], (string)ui["ui_previous_state"], (string)ui["ui_button"]));
            Last("mobile.start");

            Click("Soldiers");
            // The state change comes after the click, so the next UI_SCENE event reports
            // SOLDIER_COLLECTION, with HUB as the previous state.
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.SOLDIER_COLLECTION));
            EngineLoop.RunFrames(2);
            ui = Last("UI_SCENE");
            Assert.Equal(("SOLDIER_COLLECTION", "HUB", "Soldiers"), ((string)ui["ui_application_state"], (string)ui["ui_previous_state"], (string)ui["ui_button"]));

            bool ranked = false;
            player.soldierRankUpgraded.Bind(id => ranked = true);
            Dispatch(new SoldierEvent(SoldierEvent.UPGRADE_SOLDIER_RANK, 101));
            // Waits for the model's upgrade signal before reading the events that the upgrade
            // sends.
            RunUntil(() => ranked);
            JObject soldier = Last("SOLDIER_STATE_UPDATE");
            Assert.Equal(("RANK", 2), ((string)soldier["soldier_update_type"], (int)soldier["soldier_state_rank"]));
            // Of the ECO_ITEM events, only the TOKEN_RANGER one is checked: it shows 20 tokens
            // spent, which leaves a balance of 0.
            JObject tokens = RennovioManager.Instance.sentEvents.FindAll(e => e.Key == "ECO_ITEM").ConvertAll(e => JObject.Parse(e.Value)).Find(e => (string)e["eco_item"] == "TOKEN_RANGER");
            Assert.Equal((-20, 0), ((int)tokens["eco_amount"], (int)tokens["eco_balance"]));
            Assert.Equal(0, (int)Last("PLAYER_ECO_STATE_UPDATE")["player_eco_state_sc"]);
        }
    }
}
