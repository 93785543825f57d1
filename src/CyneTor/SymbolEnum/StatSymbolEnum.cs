/*
 * Exposes StatEnum as a symbol whose CurrentEnum converts through uint to and from the base
 * class's int index; Clone returns a fresh instance keyed by this type's full name.
 */
using CyneTor.Enum;
using Fentanor.AI.Core.Msa.Module.Tag;

namespace CyneTor.SymbolEnum
{
    public class StatSymbolEnum : AbstractUnityEnumSymbol
    {
        public StatSymbolEnum()
        {
        }

        public StatEnum CurrentEnum
        {
            get { return (StatEnum)(uint)CurrentIndexEnum; }
            set { CurrentIndexEnum = (int)(uint)value; }
        }

        public override AbstractEnumSymbol Clone()
        {
            return new StatSymbolEnum() { EnumKey = "CyneTor.SymbolEnum.StatSymbolEnum" };
        }
    }
}
