/*
 * Hands out sequential event ids starting at 1 and keeps maps in both directions between id and
 * name.
 */
using System.Collections.Generic;

namespace Valmetec.Event
{
    public class EventIdProvider
    {
        private static int _id = 0;

        private static Dictionary<string, int> _nameToId = new Dictionary<string, int>();
        private static Dictionary<int, string> _idToName = new Dictionary<int, string>();

        public static int GetNextId(string eventName)
        {
            // Registering a name again gives it a new id, while the old id still maps back to that
            // name.
            _nameToId[eventName] = _id + 1;
            _idToName[_id + 1] = eventName;
            return ++_id;
        }

        public static string GetEventNameFrom(int eventId)
        {
            if (_idToName.ContainsKey(eventId))
                return _idToName[eventId];
            else return string.Empty;
        }

        public static int GetEventIdFrom(string eventName)
        {
            // An unknown name throws KeyNotFoundException from the dictionary indexer.
            return _nameToId[eventName];
        }
    }
}
