/*
 * Defines the id set for in-game event screens and a small hierarchy of payload types. EventEvent
 * carries no data. EventMissionSelectEvent adds a mission id, and EventSimulateEvent extends that
 * with a repeat count. EventSelectEvent and EventProgressionEvent each add one value directly on
 * EventEvent. The caller picks the id, so any subclass can be sent under any of these ids.
 */
using Valmetec.Event;

namespace CyneTor.Event
{
    public class EventEvent : ValmetecEvent
    {
        public static readonly int SELECT_EVENT = EventIdProvider.GetNextId("EventEvent.SELECT_EVENT");
        public static readonly int SELECT_MISSION = EventIdProvider.GetNextId("EventEvent.SELECT_MISSION");
        public static readonly int UPDATE_PROGRESSION = EventIdProvider.GetNextId("EventEvent.UNLOCK_MISSION_OBJECTIVES");
        
        public static readonly int SIMULATE_MISSION = EventIdProvider.GetNextId("EventEvent.SIMULATE_MISSION");
        public static readonly int EVENT_INFO = EventIdProvider.GetNextId("EventEvent.EVENT_INFO");
        
        public static readonly int TARGET_MISSION = EventIdProvider.GetNextId("EventEvent.TARGET_MISSION");
        public static readonly int RESET_TARGET_MISSION = EventIdProvider.GetNextId("EventEvent.RESET_TARGET_MISSION");
        
        public EventEvent(int id) : base(id)
        {
        }
    }

    /// <summary>
    /// Adds a uint mission id; EventSimulateEvent inherits it, so both expose missionId the same
    /// way.
    /// </summary>
    public class EventMissionSelectEvent : EventEvent
    {
        public uint missionId;
        
        public EventMissionSelectEvent(int id, uint missionId) : base(id)
        {
            this.missionId = missionId;
        }
    }

    /// <summary>
    /// Carries an int objectives count rather than an id.
    /// </summary>
    public class EventProgressionEvent : EventEvent
    {
        public int missionObjectives;
        
        public EventProgressionEvent(int id,  int missionObjectives) : base(id)
        {
            this.missionObjectives = missionObjectives;
        }
    }

    public class EventSelectEvent : EventEvent
    {
        /// <summary>
        /// This uint field is a separate value from the int id passed to the base constructor,
        /// which identifies the message type.
        /// </summary>
        public uint eventId;
        
        public EventSelectEvent(int id, uint eventId) : base(id)
        {
            this.eventId = eventId;
        }
    }
    /// <summary>
    /// Extends the mission-select payload, so one object carries both the mission id and the
    /// occurrence count.
    /// </summary>
    public class EventSimulateEvent : EventMissionSelectEvent
    {
        public int simulateOccurrence;
        
        public EventSimulateEvent(int id, uint missionId, int simulateOccurrence) : base(id, missionId)
        {
            this.simulateOccurrence = simulateOccurrence;
        }
    }
}
