using System;

namespace Valmetec.Network
{
    /// <summary>
    /// Marks a property filled from the field of the same name in the game server's answers.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class SyncPropertyAttribute : Attribute
    {
    }
}
