/*
 * Base for loaders whose Load registers archetype property watchers by key through LoadWatcher
 * into the provider from Provider<AbstractArchetypePropertyWatcher>.instance.
 */
using Fentanor.Collection;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;

namespace Fentanor.Loader
{
	public abstract class AbstractWatcherLoader
	{
		public abstract void Load ();
	
		public void	LoadWatcher( string key, AbstractArchetypePropertyWatcher action )
		{
			actionProvider.Register( key, action );
		}

		private Provider<AbstractArchetypePropertyWatcher> actionProvider = Provider<AbstractArchetypePropertyWatcher>.instance;
	}
}
