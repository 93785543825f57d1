/*
 * Exposes StatusEnum as a symbol whose CurrentEnum converts through uint to and from the base
 * class's int index; Clone returns a fresh instance keyed by this type's full name.
 */
using CyneTor.Enum;
using Fentanor.AI.Core.Msa.Module.Tag;

namespace CyneTor.SymbolEnum
{
    public class StatusSymbolEnum : AbstractUnityEnumSymbol
    {
        public StatusSymbolEnum()
        {
        }

        public StatusEnum CurrentEnum
        {
            get { return (StatusEnum)(uint)CurrentIndexEnum; }
            set { CurrentIndexEnum = (int)(uint)value; }
        }

        public override AbstractEnumSymbol Clone()
        {
            return new StatusSymbolEnum() { EnumKey = "CyneTor.SymbolEnum.StatusSymbolEnum" };
        }
    }
}
