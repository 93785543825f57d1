using Valmetec.Event;

namespace CyneTor.Event
{
    /// <summary>
    /// Carries no payload; only the event id tells requests apart.
    /// </summary>
    public class AssetBundleEvent : ValmetecEvent
    {
        /// <summary>
        /// Request to firstly to init the AssetBundles
        /// </summary>
        public static readonly int INIT_BUNDLES = EventIdProvider.GetNextId("InitializationEvent.INIT_BUNDLES");

        public AssetBundleEvent(int eventId) : base(eventId)
        {
        }
    }
}
