/*
 * Exposes AudioClipKeyEnum as a symbol whose CurrentEnum converts through uint to the base class's
 * int index. Clone builds a fresh instance keyed by PATH, this type's full name, and leaves the
 * current value behind.
 */
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.Enum;

namespace CyneTor.SymbolEnum
{
    public class AudioClipKeySymbolEnum : AbstractUnityEnumSymbol
    {
        public static readonly string PATH = "CyneTor.SymbolEnum.AudioClipKeySymbolEnum";

        public AudioClipKeySymbolEnum()
        {
        }

        public override AbstractEnumSymbol Clone()
        {
            return new AudioClipKeySymbolEnum() { EnumKey = PATH };
        }

        public AudioClipKeyEnum CurrentEnum
        {
            get { return (AudioClipKeyEnum)(uint)CurrentIndexEnum; }
            set { CurrentIndexEnum = (int)(uint)value; }
        }
    }
}
