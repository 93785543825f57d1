namespace Fentanor.Type
{
    /// <summary>
    /// Pace is a named speed of the locomotion engine.
    /// </summary>
    public class Pace
    {
        /// <summary>
        /// Numeric identifier, kept apart from the display name.
        /// </summary>
        public uint paceId;

        public string name;

        public float speed;
    }
}
