using System.Collections.Generic;

namespace Fentanor.AI.Controller
{
    /// <summary>
    /// FSMProxy is a serialized container for the AgentController.
    /// It serializes and contains a collection of callable finite state machines.
    /// </summary>
    [System.Serializable]
    public class FSMProxy
    {
        /// <summary>
        /// The three lists are separate serialized fields; nothing here keeps their lengths equal.
        /// </summary>
        public List<string> fsm = new List<string>();

        public List<string> key = new List<string>();

        public List<bool> launchAtStart = new List<bool>();
    }
}
