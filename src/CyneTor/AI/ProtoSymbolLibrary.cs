/*
 * Gives the symbol loader base nine symbol enum instances, each under a string key.
 */
using UnityEngine;
using Fentanor.Loader;
using CyneTor.SymbolEnum;

namespace CyneTor.AI
{
	public class ProtoSymbolLibrary : AbstractSymbolLoader
	{
		public override void Load()
		{
			// Each of the first seven keys is the fully qualified type name of its instance,
			// written out as a literal.
			base.LoadSymbol("CyneTor.SymbolEnum.StatusSymbolEnum", new StatusSymbolEnum());
			base.LoadSymbol("CyneTor.SymbolEnum.StatSymbolEnum", new StatSymbolEnum());
			base.LoadSymbol("CyneTor.SymbolEnum.FxSymbolEnum", new FxSymbolEnum());
			base.LoadSymbol("CyneTor.SymbolEnum.AbilityStateSymbolEnum", new AbilityStateSymbolEnum());
            base.LoadSymbol("CyneTor.SymbolEnum.WeaponSlotSymbolEnum", new WeaponSlotSymbolEnum());
            base.LoadSymbol("CyneTor.SymbolEnum.WaitAbilityAnimationSymbolEnum", new WaitAbilityAnimationSymbolEnum());
            base.LoadSymbol("CyneTor.SymbolEnum.DamageTypeSymbolEnum", new DamageTypeSymbolEnum());
            // These two take their key from the type's own PATH constant instead of a literal.
            base.LoadSymbol(AudioSourceKeySymbolEnum.PATH, new AudioSourceKeySymbolEnum());
            base.LoadSymbol(AudioClipKeySymbolEnum.PATH, new AudioClipKeySymbolEnum());
		}
	}
}
