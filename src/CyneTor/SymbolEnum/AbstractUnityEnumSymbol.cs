/*
 * Base class for the enum symbols that gives fixed answers to the lookups: DisplayEnum returns -1
 * and KeyFromIndex returns an empty string for every index.
 */
using Fentanor.AI.Core.Msa.Module.Tag;

namespace CyneTor.SymbolEnum
{
    public abstract class AbstractUnityEnumSymbol : AbstractEnumSymbol
    {
        protected AbstractUnityEnumSymbol() { }

        public override int DisplayEnum(int index)
        {
            return -1;
        }

        public override string KeyFromIndex(int index)
        {
            return string.Empty;
        }
    }
}
