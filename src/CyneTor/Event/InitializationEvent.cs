/*
 * Payload-less event whose ids each name one initialization step; listeners react to the id alone.
 * Every id is fetched from EventIdProvider with a descriptive string key when the class's static
 * fields initialize. C# runs those initializers in the order they are written, so the GetNextId
 * calls happen in this sequence.
 */
using Valmetec.Event;

namespace CyneTor.Event
{
    public class InitializationEvent : ValmetecEvent
    {
        public static readonly int INIT_BATTLE = EventIdProvider.GetNextId("InitializationEvent.INIT_BATTLE");
        public static readonly int INIT_CAMPAIGN = EventIdProvider.GetNextId("InitializationEvent.INIT_CAMPAIGN");
        public static readonly int INIT_ORDERS = EventIdProvider.GetNextId("InitializationEvent.INIT_ORDERS");
        public static readonly int INIT_PLAYER = EventIdProvider.GetNextId("InitializationEvent.INIT_PLAYER");
        public static readonly int INIT_SOLDIERS = EventIdProvider.GetNextId("InitializationEvent.INIT_SOLDIERS");
        public static readonly int INIT_ARENAS = EventIdProvider.GetNextId("InitializationEvent.INIT_ARENAS");
        public static readonly int INIT_ITEM = EventIdProvider.GetNextId("InitializationEvent.INIT_ITEM");
        public static readonly int INIT_LOOT_TABLE = EventIdProvider.GetNextId("InitializationEvent.INIT_LOOT_TABLE");
        public static readonly int INIT_STORE = EventIdProvider.GetNextId("InitializationEvent.INIT_STORE");
        public static readonly int INIT_EVENT = EventIdProvider.GetNextId("InitializationEvent.INIT_EVENT");
        public static readonly int INIT_UNLOCKABLE = EventIdProvider.GetNextId("InitializationEvent.INIT_UNLOCKABLE");
        public static readonly int INIT_CONSTANT = EventIdProvider.GetNextId("InitializationEvent.INIT_CONSTANT");
        public static readonly int INIT_OBJECTIVES = EventIdProvider.GetNextId("InitializationEvent.INIT_OBJECTIVES");
        public static readonly int INIT_NETWORK = EventIdProvider.GetNextId("InitializationEvent.INIT_NETWORK");
        public static readonly int INIT_DYNAMIC_QUALITY = EventIdProvider.GetNextId("InitializationEvent.INIT_DYNAMIC_QUALITY");
        public static readonly int INIT_CUSTOM_QUALITY = EventIdProvider.GetNextId("InitializationEvent.INIT_CUSTOM_QUALITY");
        /// <summary>
        /// This key uses a different prefix from its neighbours; whatever id it returns is still
        /// stored on this class like the others.
        /// </summary>
        public static readonly int INIT_DEBUG = EventIdProvider.GetNextId("SoldiersInitializerDebugEvent.INIT_DEBUG");
        public static readonly int INIT_RENDERSETTINGS = EventIdProvider.GetNextId("InitializationEvent.INIT_RENDERSETTINGS");
        public static readonly int INIT_TUTORIALS = EventIdProvider.GetNextId("InitializationEvent.INIT_TUTORIALS");
        public static readonly int INIT_ANIMATOR_INFO = EventIdProvider.GetNextId("InitializationEvent.INIT_ANIMATOR_INFO");

       
        /// <summary>
        /// Only the id is stored, so one class serves every initialization step listed above.
        /// </summary>
        public InitializationEvent(int eventId) : base(eventId)
        {
        }        
    }
}
