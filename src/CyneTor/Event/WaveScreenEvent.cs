using Valmetec.Event;

namespace CyneTor.Event
{
    /// <summary>
    /// Payload-less event whose three ids report the wave screen being shown, ending and hidden.
    /// </summary>
    public class WaveScreenEvent : ValmetecEvent
    {
        public static readonly int WAVE_SCREEN_SHOWN = EventIdProvider.GetNextId("WaveScreenEvent.WAVE_SCREEN_SHOWN");
        public static readonly int WAVE_SCREEN_ENDED = EventIdProvider.GetNextId("WaveScreenEvent.WAVE_SCREEN_ENDED");
        public static readonly int WAVE_SCREEN_HIDDEN = EventIdProvider.GetNextId("WaveScreenEvent.WAVE_SCREEN_HIDDEN");

        public WaveScreenEvent(int eventId) : base(eventId)
        {
        }
    }
}
