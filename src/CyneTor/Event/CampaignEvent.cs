/*
 * Campaign events fall into three types. CampaignEvent holds the shared ids and an optional
 * numeric payload. CampaignSimulateEvent extends it with a repeat count, and
 * CampaignProgressionEvent stands apart carrying an objectives count.
 */
using Valmetec.Event;

namespace CyneTor.Event
{
    public class CampaignEvent : ValmetecEvent
    {
        public static readonly int UPDATE_CHAPTER = EventIdProvider.GetNextId("CampaignEvent.UPDATE_CHAPTER");
        public static readonly int UPDATE_MISSION = EventIdProvider.GetNextId("CampaignEvent.UPDATE_MISSION");
        public static readonly int UPDATE_PROGRESSION = EventIdProvider.GetNextId("CampaignEvent.UNLOCK_MISSION_OBJECTIVES");
        public static readonly int SIMULATE_MISSION = EventIdProvider.GetNextId("CampaignEvent.SIMULATE_MISSION");
        public static readonly int PICK_CHAPTER_REWARD = EventIdProvider.GetNextId("CampaignEvent.PICK_CHAPTER_REWARD");
        
        public static readonly int RESET_MISSION_DAILY_COMPLETION = EventIdProvider.GetNextId("CampaignEvent.RESET_MISSION_DAILY_COMPLETION");
        
        public static readonly int TARGET_MISSION = EventIdProvider.GetNextId("CampaignEvent.TARGET_MISSION");
        public static readonly int RESET_TARGET_MISSION = EventIdProvider.GetNextId("CampaignEvent.RESET_TARGET_MISSION");
        public static readonly int RESET_PROGRESSION_ANIMATION = EventIdProvider.GetNextId("CampaignEvent.RESET_PROGRESSION_ANIMATION");
        
        
        /// <summary>
        /// Generic id payload whose meaning depends on the event id; it stays 0 when the caller
        /// omits it.
        /// </summary>
        public uint otherId;
        
        public CampaignEvent(int id, uint otherId = 0) : base(id)
        {
            this.otherId = otherId;
        }
    }

    /// <summary>
    /// Derives directly from ValmetecEvent rather than CampaignEvent, so it has no otherId and
    /// defines no ids of its own; the caller supplies the id.
    /// </summary>
    public class CampaignProgressionEvent : ValmetecEvent
    {
        public int missionObjectives;
        
        public CampaignProgressionEvent (int id, int missionObjectives) : base(id)
        {
            this.missionObjectives = missionObjectives;
        }
    }

    /// <summary>
    /// Stores the mission id in the inherited otherId field, so listeners read the mission from
    /// otherId and the count from simulateOccurrence.
    /// </summary>
    public class CampaignSimulateEvent : CampaignEvent
    {
        public int simulateOccurrence;
        
        /// <summary>
        /// For example, (SIMULATE_MISSION, 12, 3) yields otherId 12 and simulateOccurrence 3.
        /// </summary>
        public CampaignSimulateEvent(int id, uint missionId, int simulateOccurrence) : base(id, missionId)
        {
            this.simulateOccurrence = simulateOccurrence;
        }
    }
}
