/*
 * Event that asks for a soldier list to be filtered by a set of uint ids, with a lock flag. The
 * second constructor wraps a single id into a new one-element list and delegates to the first.
 */
using System.Collections.Generic;
using Valmetec.Event;

namespace CyneTor.Event
{
    public class FilterPlayerSoldiersEvent : ValmetecEvent
    {
        public static readonly int FILTER_PICK_TEAM = EventIdProvider.GetNextId("SortPlayerSoldiersEvent.FILTER_PICK_TEAM");
        public static readonly int FILTER_COLLECTION = EventIdProvider.GetNextId("SortPlayerSoldiersEvent.FILTER_COLLECTION");

        public List<uint> layerIds;
        public bool filterLock;
        
        /// <summary>
        /// When layerIds is omitted it stays null rather than becoming an empty list, and
        /// filterLock defaults to false.
        /// </summary>
        public FilterPlayerSoldiersEvent(int eventId, List<uint> layerIds = null, bool filterLock = false) : base(eventId)
        {
            this.layerIds = layerIds;
            this.filterLock = filterLock;
        }

        public FilterPlayerSoldiersEvent(int eventId, uint layerId, bool filterLock) : this(eventId, new List<uint>() { layerId }, filterLock)
        {
        }
    }
}
