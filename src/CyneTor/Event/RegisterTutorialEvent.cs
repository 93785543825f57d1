/*
 * Event that registers, saves or forgets a tutorial entry. It carries a string key and a
 * TutorialElementView, which can be null. The constructor replaces the empty-string key default
 * with the caller's value.
 */
using Valmetec.Event;
using CyneTor.View;

namespace CyneTor.Event
{
    public class RegisterTutorialEvent : ValmetecEvent
    {
        public static readonly int REGISTER_KEY = EventIdProvider.GetNextId("RegisterTutorialEvent.REGISTER_KEY");
        public static readonly int SAVE = EventIdProvider.GetNextId("RegisterTutorialEvent.SAVE");
        public static readonly int FORGET = EventIdProvider.GetNextId("RegisterTutorialEvent.FORGET");
        
        public string              key = string.Empty;
        public TutorialElementView view;
        
        public RegisterTutorialEvent(int eventId, string key, TutorialElementView view) : base(eventId)
        {
            this.key  = key;
            this.view = view;
        }
    }
}
