/*
 * Checks the HUB and the states around it: the player shown on the HUB, the HUB's and header's
 * buttons, the quick energy purchase popup, the level-up screen, the state graph's refusals,
 * per-state cameras and lighting, and a language switch. Every test begins with StartToHub. It
 * then drives the game by clicks, dispatched state events and Back, reading the shared state
 * value, the views and the models. The constructor registers the HUB and level-up scenes and the
 * components beside the camera views. It also adds a setup that gives each HUB tile two
 * translation tuples.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Tool;
using CyneTor.Type;
using CyneTor.Type.Enum;
using CyneTor.View;
using Jalratix;
using CyneTor.Widget;
using UnityEngine;
using UnityEngine.UI;
using ValmetecHistory.Event;
using ValmetecLang.Model;
using ValmetecLang.Type;
using ValmetecLang.Type.Enum;
using Xunit;

namespace Tests.Screens
{
    /// <summary>The HUB, the header and the navigation between the states.</summary>
    public class HubTests : ScreenTest
    {
        public HubTests()
        {
            scenes[SceneHelper.HUB_SCENE_NAME] = new List<System.Type> { typeof(HUBView), typeof(CampaignHUBEntityView), typeof(EventHUBEntityView), typeof(HubCameraView), typeof(MenuCameraView), typeof(PVPHUBEntityView) };
            // The camera views' objects carry these components, so GetComponent<Camera> on them
            // works in the camera test below.
            BESIDE[typeof(HubCameraView)] = new[] { typeof(Camera), typeof(Animator) };
            BESIDE[typeof(MenuCameraView)] = new[] { typeof(Camera) };
            scenes[SceneHelper.PLAYER_LEVEL_UP_SCENE_NAME] = new List<System.Type> { typeof(PlayerLevelUpView) };
            scenes[SceneHelper.POPUPS_SCENE_NAME].Add(typeof(QuickBuyEnergyPopupView));
            // the HUB tiles' texts, as the scene names them
            SETUP[typeof(AbstractHUBEntityView)] = tile =>
            {
                // These tuples name a tile's coming-soon text and its level-requirement text; the
                // French test later expects the PVP tile's locked label to read BIENTÔT.
                SetField(tile, "_comingSoonTranslationTuple", new TranslationTuple { file = "UI/Generic", key = "COMING_SOON" });
                SetField(tile, "_playerLevelRequirementTranslationTuple", new TranslationTuple { file = "UI/Generic", key = "PLAYER_LEVEL_REQUIREMENT" });
            };
        }

        [Fact]
        public void HubShowsThePlayerAndItsButtonsLeadToTheirStates()
        {
            StartToHub();
            HUBView hub = View<HUBView>();
            PlayerModel player = Model<PlayerModel>();
            Assert.True(Field<GameObject>(hub, "_root").activeSelf);
            // The level is compared as its decimal string, so the view must show it unformatted.
            Assert.Equal(player.playerLevel.ToString(), Field<CustomText>(hub, "_playerLevel").text);
            Assert.Equal(player.playerUniqueName, Field<CustomText>(hub, "_playerName").text);

            Click(Field<SF_StandardIconButton>(hub, "_soldierButton"));
            Assert.Equal((int)ApplicationStateEnum.SOLDIER_COLLECTION, state);
            // Leaving the HUB hides its root; Back below must restore both the HUB state and the
            // root.
            Assert.False(Field<GameObject>(hub, "_root").activeSelf);
            Back();
            Assert.Equal((int)ApplicationStateEnum.HUB, state);
            Assert.True(Field<GameObject>(hub, "_root").activeSelf);

            Click(Field<SF_StandardButton>(hub, "_objectiveButton"));
            Assert.Equal((int)ApplicationStateEnum.OBJECTIVE, state);
            Back();
            // The campaign tile's first button is read from its private list, so the list must
            // hold at least one button.
            Click(Field<List<AbstractButton>>(View<CampaignHUBEntityView>(), "_buttons")[0]);
            Assert.Equal((int)ApplicationStateEnum.PVE_MISSION_CHOICE, state);
            Back();
            // the events open at player level 3
            Click(Field<List<AbstractButton>>(View<EventHUBEntityView>(), "_buttons")[0]);
            // The state stays at HUB here, because the start-up player is below level 3; the
            // level-up test clicks the same button after reaching it.
            Assert.Equal((int)ApplicationStateEnum.HUB, state);
        }

        [Fact]
        public void HeaderGoesBackOrToTheHubAndSellsEnergy()
        {
            StartToHub();
            HeaderView header = View<HeaderView>();
            // At the HUB, the header's back button is expected to open SETTINGS rather than a
            // previous state; the hub button then returns.
            Click(Field<SF_StandardIconButton>(header, "_backButton"));
            Assert.Equal((int)ApplicationStateEnum.SETTINGS, state);
            Click(Field<SF_StandardIconButton>(header, "_hubButton"));
            Assert.Equal((int)ApplicationStateEnum.HUB, state);

                        Click(View<HeaderCurrencyWidget>().button);
            QuickBuyEnergyPopupView quickBuy = View<QuickBuyEnergyPopupView>();
            GameObject popup = Field<GameObject>(Field<BuyQuickItemPopup>(quickBuy, "_popup"), "_root");
            Assert.True(popup.activeSelf);
            // 60 energy cost 60 hard currency, the player has 50: the buy button stays locked
            var buy = Field<SF_TitlePriceButton>(quickBuy, "_buyButton");
            // The player holds 50 hard currency against a price of 60, so the button sits in state
            // 2.
            Assert.Equal(2, buy.currentStateId);
            Click(Field<SF_BasicButton>(quickBuy, "_closeButton"));
            Assert.False(popup.activeSelf);
            // With 10 more, the balance is 50 + 10 = 60, exactly the price, so the reopened
            // popup's button reaches state 3.
            Model<PlayerModel>().AddItems(ItemIdHelper.HARD_CURRENCY_ID, 10);
            // The popup is opened again so it rebuilds its button against the new balance.
            Click(View<HeaderCurrencyWidget>().button);
            Assert.True(popup.activeSelf);
            Assert.Equal(3, buy.currentStateId);
        }
    
        [Fact]
        public void LevelUpScreenShowsTheNewUnlockThenTheRecapAndOpensTheEvents()
        {
            StartToHub();
            // the player reaches level 3, as a mission's loot would tell it
            PlayerModel player = Model<PlayerModel>();
            // Besides the xp, the leveled-up flag and the level-changed signal are set before the
            // state change, so the level-up screen finds them when it opens.
            player.GainXp(0, 3);
            player.playerHasLeveledUp = true;
            player.playerLevelChanged.Execute(3);
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.PLAYER_LEVEL_UP));
            PlayerLevelUpView levelUp = View<PlayerLevelUpView>();
            Assert.True(Field<GameObject>(levelUp, "_levelUpTitle").activeSelf);
            // The frames let the title's timed sequence move on to the new-unlock panel before it
            // is checked.
            EngineLoop.RunFrames(130);
            Assert.True(Field<GameObject>(levelUp, "_levelUpNewUnlock").activeSelf);
            Assert.Equal("EVENTS", Field<CustomText>(levelUp, "_newUnlockText").text);
            // Continue is pressed twice: first it moves from the unlock to the recap, then it
            // leaves for the HUB and clears the leveled-up flag.
            Click(Field<SF_StandardButton>(levelUp, "_continueButton"));
            Assert.True(Field<GameObject>(levelUp, "_levelUpRecap").activeSelf);
            Click(Field<SF_StandardButton>(levelUp, "_continueButton"));
            Assert.Equal((int)ApplicationStateEnum.HUB, state);
            Assert.False(player.playerHasLeveledUp);
            Click(Field<List<AbstractButton>>(View<EventHUBEntityView>(), "_buttons")[0]);
            Assert.Equal((int)ApplicationStateEnum.EVENT_CHOICE, state);
        }
    
        [Fact]
        public void StateGraphRefusesUnboundStatesAndTheBackButtonUnlessAllowed()
        {
            StartToHub();
            // no edge from the HUB to the battle
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.BATTLE));
            // A change with no edge from the current state is ignored, and the state simply stays
            // HUB.
            Assert.Equal((int)ApplicationStateEnum.HUB, state);
            // the device's back button is not allowed on the graph's edges; the header's back is
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.SOLDIER_COLLECTION));
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.RESTORE_STATE, false, true));
            // The restore sent with these flags is refused, so the state stays on the collection,
            // while the header's Back below returns to the HUB.
            Assert.Equal((int)ApplicationStateEnum.SOLDIER_COLLECTION, state);
            Back();
            Assert.Equal((int)ApplicationStateEnum.HUB, state);
        }
    
        [Fact]
        public void CamerasAndLightingFollowTheState()
        {
            StartToHub();
            CameraModel cameras = Model<CameraModel>();
            Assert.Same(View<HubCameraView>().GetComponent<Camera>(), cameras.GetActiveCamera());
            Assert.False(RenderSettings.fog);
            // Colours are written as 0–255 channel values divided by 255, the form Unity's Color
            // takes.
            Assert.Equal(new Color(0x8c / 255f, 0x8c / 255f, 0x99 / 255f), RenderSettings.ambientLight);
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.SOLDIER_COLLECTION));
            Assert.True(cameras.IsActiveCamera(CameraEnum.MENU));
            Assert.Same(View<MenuCameraView>().GetComponent<Camera>(), cameras.GetActiveCamera());
            // the soldier sheet's fog, from the render settings of its state
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.SOLDIER_SHEET));
            Assert.True(RenderSettings.fog);
            // Both fog distances are compared in one tuple assertion.
            Assert.Equal((10f, 40f), (RenderSettings.fogStartDistance, RenderSettings.fogEndDistance));
            Assert.Equal(new Color(0xa0 / 255f, 0xa0 / 255f, 0xa0 / 255f), RenderSettings.ambientLight);
        }

        [Fact]
        public void LanguageButtonRestartsTheGameInFrenchWithoutAnError()
        {
            StartToHub();
            // an order picked, which the restart clears with the context
            Dispatch(new OrderEvent(OrderEvent.INIT_SELECTION));
            Dispatch(new PickOrderEvent(PickOrderEvent.PICK_ORDERS, GameModeEnum.CAMPAIGN, 0, 7001u));
            // the settings' French button, also a tutorial element as the HUB's buttons are
            var french = new GameObject("French");
            // The object is built inactive, so every component and the language field are in place
            // before Unity wakes them on SetActive(true).
            french.SetActive(false);
            french.AddComponent<Image>();
            new GameObject("Label").AddComponent<Text>().transform.SetParent(french.transform);
            StandardButton button = french.AddComponent<StandardButton>();
            SetField(french.AddComponent<SwitchLangButtonView>(), "_langParticles", Language.LangParticles.FR_FR);
            TutorialElementView element = french.AddComponent<TutorialElementView>();
            element.prefix = "HUB_SOLDIERS";
            element.isStatic = true;
            french.SetActive(true);

            // Console output is captured across the click and the restart, so any [Error] or
            // [Exception] line logged there fails the test; Console.Out is put back before the
            // asserts.
            var console = new StringWriter();
            TextWriter output = Console.Out;
            Console.SetOut(console);
            Click(button);
            // Unity's overloaded == reports a destroyed object as null, so this checks that the
            // restart destroyed the button's object.
            Assert.True(french == null);
            StartToHub();
            Console.SetOut(output);
            // The stored language is deleted, so later tests start without French.
            PlayerPrefs.DeleteKey(LangModel.PLAYER_PREF_LANGUAGE_STORAGE_KEY);
            Assert.DoesNotContain("[Error]", console.ToString());
            Assert.DoesNotContain("[Exception]", console.ToString());
            Assert.Equal("BIENTÔT", Field<Text>(View<PVPHUBEntityView>(), "_lockedLabel").text);
            Click(View<HeaderCurrencyWidget>().button);
            QuickBuyEnergyPopupView quickBuy = View<QuickBuyEnergyPopupView>();
            Assert.Equal("ÉNERGIE", Field<CustomText>(quickBuy, "_title").text);
            Assert.Equal("ÉNERGIE AU MAXIMUM", Field<CustomText>(quickBuy, "_description").text);
        }
    }
}
