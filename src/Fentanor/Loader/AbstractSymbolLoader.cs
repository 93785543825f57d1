/*
 * Base for loaders whose Load registers enum symbols by key through LoadSymbol into the provider
 * from Provider<AbstractEnumSymbol>.instance.
 */
using Fentanor.Collection;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;

namespace Fentanor.Loader
{
	public abstract class AbstractSymbolLoader
	{
		public abstract void Load ();
	
		public void	LoadSymbol( string key, AbstractEnumSymbol action )
		{
			actionProvider.Register( key, action );
		}

		private Provider<AbstractEnumSymbol> actionProvider = Provider<AbstractEnumSymbol>.instance;
	}
}
