/*
 * Exposes FxEnum as a symbol; CurrentEnum casts to and from the base class's integer index, and
 * Clone gives a new instance keyed by this type's full name.
 */
using CyneTor.Enum;
using Fentanor.AI.Core.Msa.Module.Tag;

namespace CyneTor.SymbolEnum
{
    public class FxSymbolEnum : AbstractUnityEnumSymbol
    {
        public FxSymbolEnum()
        {
        }

        public FxEnum CurrentEnum
        {
            get { return (FxEnum)CurrentIndexEnum; }
            set { CurrentIndexEnum = (int)value; }
        }

        public override AbstractEnumSymbol Clone()
        {
            return new FxSymbolEnum() { EnumKey = "CyneTor.SymbolEnum.FxSymbolEnum" };
        }
    }
}
