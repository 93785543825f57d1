using System.Collections.Generic;

namespace Fentanor.AI.Controller
{
    /// <summary>
    /// BehaviourTreeProxy is a serialized container for the AgentController.
    /// It serializes and contains a collection of callable behaviour tree.
    /// </summary>
    [System.Serializable]
    public class BehaviourTreeProxy
    {
        /// <summary>
        /// The three lists are separate serialized fields; nothing here keeps their lengths equal.
        /// </summary>
        public List<string> bt = new List<string>();

        public List<string> key = new List<string>();

        public List<bool> launchAtStart = new List<bool>();
    }
}
