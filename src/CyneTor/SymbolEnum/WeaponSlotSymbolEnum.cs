/*
 * Exposes WeaponSlotEnum as a symbol; CurrentEnum casts to and from the base class's integer
 * index, and Clone makes a fresh instance keyed by this type's full name.
 */
using CyneTor.Enum;
using Fentanor.AI.Core.Msa.Module.Tag;

namespace CyneTor.SymbolEnum
{
    public class WeaponSlotSymbolEnum : AbstractUnityEnumSymbol
    {
        public WeaponSlotSymbolEnum()
        {
        }

        public WeaponSlotEnum CurrentEnum
        {
            get { return (WeaponSlotEnum)CurrentIndexEnum; }
            set { CurrentIndexEnum = (int)value; }
        }

        public override AbstractEnumSymbol Clone()
        {
            return new WeaponSlotSymbolEnum() { EnumKey = "CyneTor.SymbolEnum.WeaponSlotSymbolEnum" };
        }
    }
}
