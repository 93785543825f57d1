using System;

namespace Valmetec.Network
{
    /// <summary>
    /// Marks a model the game server fills: name is its route, identifier the property whose value
    /// is added to the route when the model is pulled with its identifier.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class SyncModelAttribute : Attribute
    {
        public string name { get; set; }

        /// <summary>
        /// Null or empty means the route never gets an identifier segment, even when one is asked
        /// for.
        /// </summary>
        public string identifier { get; set; }
    }
}
