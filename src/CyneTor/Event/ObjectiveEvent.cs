/*
 * ObjectiveEvent carries only an id. ObjectiveClaimEvent adds the uint objective id for the CLAIM
 * request.
 */
using Valmetec.Event;

namespace CyneTor.Event
{
    public class ObjectiveEvent : ValmetecEvent
    {
        public static readonly int OBJECTIVE_INFO = EventIdProvider.GetNextId("EventEvent.OBJECTIVE_INFO");
        public static readonly int CLAIM = EventIdProvider.GetNextId("EventEvent.CLAIM");
        
        public ObjectiveEvent(int id) : base(id)
        {
        }
    }
    
    /// <summary>
    /// Typically sent with CLAIM, though any id can be passed to the constructor.
    /// </summary>
    public class ObjectiveClaimEvent : ObjectiveEvent
    {
        public uint objectiveId;
        
        public ObjectiveClaimEvent(int id, uint objectiveId) : base(id)
        {
            this.objectiveId = objectiveId;
        }
    }
}
