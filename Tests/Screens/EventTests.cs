/*
 * Drives the event screens from the HUB. A state change opens the event choice carousel, and its
 * first tile opens the info popup. That tile then enters the event's mission choice, where the
 * detailed mission tile's fight button moves to the event's team pick. The constructor adds the
 * event scenes' view types and the info popup before the test starts the game.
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
    /// <summary>The events: the event list, an event's missions, the info popup.</summary>
    public class EventTests : ScreenTest
    {
        public EventTests()
        {
            // Each scene name gets its own list of view types; the popups scene's list is extended
            // with Add rather than replaced, so its other popups stay.
            scenes[SceneHelper.EVENT_CHOICE_SCENE_NAME] = new List<System.Type> { typeof(EventChoiceView) };
            scenes[SceneHelper.EVENT_MISSION_CHOICE_SCENE_NAME] = new List<System.Type> { typeof(EventMissionChoiceView), typeof(EventGatingSlotView) };
            scenes[SceneHelper.POPUPS_SCENE_NAME].Add(typeof(EventInfoPopupView));
        }

        [Fact]
        public void EventListLeadsToTheEventsMissionsAndTheirTeam()
        {
            StartToHub();
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.EVENT_CHOICE));
            EventChoiceView choice = View<EventChoiceView>();
            EventChoiceCarouselWidget carousel = Field<EventChoiceCarouselWidget>(choice, "_carousel");
            // Frames run until the first tile's enter button reaches state 3, and only then are
            // the event order and the tile's buttons used.
            RunUntil(() => carousel.GetEventTile(0).enterButton.currentStateId == 3);
            EventModel events = Model<EventModel>();
            Assert.Equal(6501u, events.orderedEventIds[0]);

            // the info popup, then the event's missions
            Click(carousel.GetEventTile(0).infoButton);
            GameObject info = Field<GameObject>(Field<ControlledByViewPopup>(View<EventInfoPopupView>(), "_popup"), "_root");
            Assert.True(info.activeSelf);
            // The popup is closed through its own controller, so the enter button below is clicked
            // with no popup over the carousel.
            Field<ControlledByViewPopup>(View<EventInfoPopupView>(), "_popup").ClosePopup();
            Click(carousel.GetEventTile(0).enterButton);
            Assert.Equal((int)ApplicationStateEnum.EVENT_MISSION_CHOICE, state);
            // Entering the tile selects event 6501 and its first mission, 6601, which the fight
            // button below then targets.
            Assert.Equal(6501u, events.currentConfig.eventId);
            Assert.Equal(6601u, events.currentMissionConfig.missionId);

            // the first mission's fight leads to the event's team
            DetailedPVEMissionTileWidget detailed = Field<MissionCarrouselWidget>(View<EventMissionChoiceView>(), "_carrouselWidget").detailedMissionTile;
            Click(detailed.fightButton);
            Assert.Equal(6601u, events.targetMissionId);
            Assert.Equal((int)ApplicationStateEnum.PICK_TEAM_ORDER_EVENT, state);
        }
    }
}
