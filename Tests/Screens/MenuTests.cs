/*
 * Checks the objectives, store and settings screens, each reached from the HUB through a state
 * change that Enter dispatches. The objectives test waits for the list to fill, then follows an
 * objective's button to the campaign. The store test buys a bundle from its content preview and
 * checks both currencies and the stock. The settings tests switch the music off and on, then
 * withdraw and revisit the privacy consent, reading models and PlayerPrefs.
 */
using System.Collections.Generic;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Type;
using CyneTor.Type.Enum;
using CyneTor.View;
using CyneTor.Widget;
using UnityEngine;
using ValmetecHistory.Event;
using Xunit;

namespace Tests.Screens
{
    /// <summary>The objectives, the store and the settings.</summary>
    public class MenuTests : ScreenTest
    {
        public MenuTests()
        {
            scenes[SceneHelper.OBJECTIVE_SCENE_NAME] = new List<System.Type> { typeof(ObjectiveView) };
            scenes[SceneHelper.STORE_SCENE_NAME] = new List<System.Type> { typeof(StoreView) };
            scenes[SceneHelper.STORE_CONTENT_SCENE_NAME] = new List<System.Type> { typeof(StoreContentView) };
            scenes[SceneHelper.SETTINGS_SCENE_NAME] = new List<System.Type> { typeof(SettingsView), typeof(SoundSettingsView) };
            // Add keeps the popups already listed for that scene.
            scenes[SceneHelper.POPUPS_SCENE_NAME].Add(typeof(GDPRPopupView));
        }

        /// <summary>
        /// Shorthand for a CHANGE_STATE dispatch; the state graph still decides whether the change
        /// happens.
        /// </summary>
        private static void Enter(ApplicationStateEnum target)
        {
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)target));
        }

        [Fact]
        public void ObjectivesListTheDailyOnesFromTheServerAndLinkToTheirScreen()
        {
            StartToHub();
            Enter(ApplicationStateEnum.OBJECTIVE);
            ObjectiveView objectives = View<ObjectiveView>();
            // the grand prize first, then the missions to win, whose button leads to the campaign
            List<GameObject> listed = Field<List<GameObject>>(Field<ObjectiveListWidget>(objectives, "_objectiveListWidget"), "_objectives");
            // The entries arrive after the screen opens, so frames run until both are listed
            // before index 1 is read.
            RunUntil(() => listed.Count == 2);
            SF_StandardButton go = Field<SF_StandardButton>(listed[1].GetComponent<ObjectiveWidget>(), "_button");
            Assert.Equal((int)SF_StandardButton.ButtonEnabledStates.GO_LINK, go.currentStateId);
            Click(go);
            // The missions objective's GO_LINK button leaves for the campaign's mission choice.
            Assert.Equal((int)ApplicationStateEnum.PVE_MISSION_CHOICE, state);
        }

        [Fact]
        public void StoreSellsABundleFromItsContentPreview()
        {
            StartToHub();
            Enter(ApplicationStateEnum.STORE);
            StoreView store = View<StoreView>();
            // the starter bundle (500 credits, 30 energy) costs 20 of the player's 50 gold
            StoreTileWidget tile = Field<List<StoreTileWidget>>(Field<StorePoolWidget>(store, "_storeTilePool"), "_tiles")[0];
            Click(Field<SF_BasicButton>(tile, "_tileButton"));
            Assert.Equal((int)ApplicationStateEnum.STORE_CONTENT, state);
            StoreContentView content = View<StoreContentView>();
            PlayerModel player = Model<PlayerModel>();
            Click(Field<SF_BasicPriceButton>(Field<StoreTileWidget>(content, "_recapStoreTile"), "_priceButton"));
            // Soft currency rises by the bundle's 500 to 1500, so it started at 1000; hard
            // currency falls by the price of 20, from 50 to 30.
            Assert.Equal(1500, player.GetItemQuantity(ItemIdHelper.SOFT_CURRENCY_ID));
            Assert.Equal(30, player.GetItemQuantity(ItemIdHelper.HARD_CURRENCY_ID));
            Assert.Equal(1, Model<StoreModel>().bundleStore.stock[0]);
            // After the purchase the store screen is back, with the first bundle's stock at 1.
            Assert.Equal((int)ApplicationStateEnum.STORE, state);
            // the energy, bonus and currency tabs list nothing: their refresh hides every tile (the gacha and the
            // items are sold only from the find-item screen's store and gacha tabs, which it keeps locked)
            Click(Field<TabPanelWidget>(store, "_tabWidget").GetTabButton((int)StoreView.StoreTab.CURRENCY_TAB));
            // The same pooled tile object is checked after the tab change; it is hidden, not
            // destroyed.
            Assert.False(tile.gameObject.activeSelf);
        }

        [Fact]
        public void SoundSettingsSetTheVolumesAndKeepThem()
        {
            StartToHub();
            Enter(ApplicationStateEnum.SETTINGS);
            SoundSettingsView sound = View<SoundSettingsView>();
            // the music off: its volume and the player's preference
            Click(Field<SF_OnOffButton>(Field<OnOffWidget>(sound, "_music"), "_offButton"));
            // Only the music drops to 0; the sfx volume stays at 1, and the preference under
            // TCSF_MusicVolume is written on the click.
            Assert.Equal(0f, Model<SfxModel>().musicVolume);
            Assert.Equal(0f, PlayerPrefs.GetFloat("TCSF_MusicVolume"));
            Assert.Equal(1f, Model<SfxModel>().sfxVolume);
            Click(Field<SF_OnOffButton>(Field<OnOffWidget>(sound, "_music"), "_onButton"));
            // Switching back writes 1 again, so the preference follows each click, not only the
            // off one.
            Assert.Equal(1f, PlayerPrefs.GetFloat("TCSF_MusicVolume"));
        }
    

        [Fact]
        public void PrivacySettingsKeepTheConsentGivenInTheirPopup()
        {
            // The consent preference is deleted first so the popup opens from its default, checked
            // state; it is deleted again at the end for the tests that follow.
            PlayerPrefs.DeleteKey("TCSF_GDPR");
            StartToHub();
            Enter(ApplicationStateEnum.SETTINGS);
            SettingsView settings = View<SettingsView>();
            Click(Field<SF_StandardButton>(settings, "_privacySettingsButton"));
            GDPRPopupView gdpr = View<GDPRPopupView>();
            GameObject popup = Field<GameObject>(Field<ControlledByViewPopup>(gdpr, "_popup"), "_root");
            // out of the first launch it can be cancelled; the consent is given until withdrawn
            Assert.True(popup.activeSelf);
            Assert.True(Field<SF_StandardButton>(gdpr, "_cancelButton").gameObject.activeSelf);
            CheckBoxWidget consent = Field<CheckBoxWidget>(gdpr, "_checkBoxWidget");
            Assert.True(consent.isChecked);
            // Clicking the checkbox unticks the consent; validating then closes the popup and
            // stores 0 under TCSF_GDPR.
            Click(Field<SF_BasicButton>(consent, "_button"));
            Click(Field<SF_StandardButton>(gdpr, "_validateButton"));
            Assert.False(popup.activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt("TCSF_GDPR"));

            Click(Field<SF_StandardButton>(settings, "_privacySettingsButton"));
            Assert.True(popup.activeSelf);
            // Reopened, the popup reads the stored 0, so the box stays unticked.
            Assert.False(consent.isChecked);
            Click(Field<SF_StandardButton>(gdpr, "_cancelButton"));
            Assert.False(popup.activeSelf);
            PlayerPrefs.DeleteKey("TCSF_GDPR");
        }
    }
}
