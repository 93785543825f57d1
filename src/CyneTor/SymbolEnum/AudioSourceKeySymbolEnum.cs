/*
 * Exposes AudioSourceKeyEnum as a symbol; CurrentEnum converts through uint to and from the base
 * class's int index. Clone returns a new instance keyed by PATH, this type's full name, without
 * the current value.
 */
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.Enum;

namespace CyneTor.SymbolEnum
{
    public class AudioSourceKeySymbolEnum : AbstractUnityEnumSymbol
    {
        public static readonly string PATH = "CyneTor.SymbolEnum.AudioSourceKeySymbolEnum";

        public AudioSourceKeySymbolEnum()
        {
        }

        public override AbstractEnumSymbol Clone()
        {
            return new AudioSourceKeySymbolEnum() { EnumKey = PATH };
        }

        public AudioSourceKeyEnum CurrentEnum
        {
            get { return (AudioSourceKeyEnum)(uint)CurrentIndexEnum; }
            set { CurrentIndexEnum = (int)(uint)value; }
        }
    }
}
