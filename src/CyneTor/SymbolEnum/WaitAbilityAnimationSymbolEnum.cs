/*
 * Exposes WaitAbilityAnimationEnum as a symbol: CurrentEnum casts to and from the base class's
 * integer index, and Clone returns a new instance keyed by this type's full name without copying
 * the current value.
 */
using CyneTor.Enum;
using Fentanor.AI.Core.Msa.Module.Tag;

namespace CyneTor.SymbolEnum
{
    public class WaitAbilityAnimationSymbolEnum : AbstractUnityEnumSymbol
    {
        public WaitAbilityAnimationSymbolEnum()
        {
        }

        public WaitAbilityAnimationEnum CurrentEnum
        {
            get { return (WaitAbilityAnimationEnum)CurrentIndexEnum; }
            set { CurrentIndexEnum = (int)value; }
        }

        public override AbstractEnumSymbol Clone()
        {
            return new WaitAbilityAnimationSymbolEnum() { EnumKey = "CyneTor.SymbolEnum.WaitAbilityAnimationSymbolEnum" };
        }
    }
}
