namespace Fentanor.AI.Core.Msa.Module.Tag
{
    /// <summary>
    /// An enum value as a node parameter: the enum's key (its class name) and the index of the value.
    /// </summary>
    public abstract class AbstractEnumSymbol
    {
        public string EnumKey { get; set; }

        public int CurrentIndexEnum { get; set; }

        public abstract AbstractEnumSymbol Clone();

        /// <summary>The rank at which the value of that index is shown.</summary>
        public virtual int DisplayEnum(int index)
        {
            // By default a value is shown at its own index.
            return index;
        }

        /// <summary>The name of the value of that index.</summary>
        public virtual string KeyFromIndex(int index)
        {
            // For example, EnumKey "Mood" with index 2 gives "Mood.2".
            return EnumKey + "." + index;
        }
    }
}
