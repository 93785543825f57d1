/*
 * Exposes DamageTypeEnum as a symbol: CurrentEnum casts to and from the base class's integer
 * index, and Clone makes a fresh instance keyed by this type's full name.
 */
using CyneTor.Enum;
using Fentanor.AI.Core.Msa.Module.Tag;

namespace CyneTor.SymbolEnum
{
    public class DamageTypeSymbolEnum : AbstractUnityEnumSymbol
    {
        public DamageTypeSymbolEnum()
        {
        }

        public DamageTypeEnum CurrentEnum
        {
            get { return (DamageTypeEnum)CurrentIndexEnum; }
            set { CurrentIndexEnum = (int)value; }
        }

        public override AbstractEnumSymbol Clone()
        {
            return new DamageTypeSymbolEnum() { EnumKey = "CyneTor.SymbolEnum.DamageTypeSymbolEnum" };
        }
    }
}
