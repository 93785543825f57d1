/*
 * Exposes AbilityStateEnum as a symbol: CurrentEnum casts the enum to and from the base class's
 * integer index, and Clone returns a new instance keyed by this type's full name without carrying
 * over the current value.
 */
using CyneTor.Enum;
using Fentanor.AI.Core.Msa.Module.Tag;

namespace CyneTor.SymbolEnum
{
    public class AbilityStateSymbolEnum : AbstractUnityEnumSymbol
    {
        public AbilityStateSymbolEnum()
        {
        }

        public AbilityStateEnum CurrentEnum
        {
            get { return (AbilityStateEnum)CurrentIndexEnum; }
            set { CurrentIndexEnum = (int)value; }
        }

        public override AbstractEnumSymbol Clone()
        {
            return new AbilityStateSymbolEnum() { EnumKey = "CyneTor.SymbolEnum.AbilityStateSymbolEnum" };
        }
    }
}
