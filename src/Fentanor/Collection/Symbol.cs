namespace Fentanor.Collection
{
    /// <summary>
    /// Symbol is a node's parameter or output: a variable read and written by name in the agent's
    /// blackboard, or a constant of the definition file (constant set, value and type given).
    /// </summary>
    public class Symbol
    {
        public string name;

        public bool constant;

        public object value;

        /// <summary>
        /// For a constant, the type given with its value in the definition file.
        /// </summary>
        public global::System.Type type;
    }
}
