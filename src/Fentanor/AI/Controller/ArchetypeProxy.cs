namespace Fentanor.AI.Controller
{
    /// <summary>
    /// ArchetypeProxy is the serialized container for the archetype.
    /// </summary>
    [System.Serializable]
    public class ArchetypeProxy
    {
        /// <summary>
        /// Defaults to an empty string rather than null when nothing is assigned.
        /// </summary>
        public string archetype = "";
    }
}
