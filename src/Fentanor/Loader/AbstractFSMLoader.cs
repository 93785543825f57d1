/*
 * Base for loaders that register FSM actions, connections and flavours under string keys. A
 * subclass implements Load and calls the LoadFSM methods, and each method forwards its entry to
 * the provider fetched from Provider<T>.instance for its type.
 */
using Fentanor.Collection;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.FSM;

namespace Fentanor.Loader
{
	public abstract class AbstractFSMLoader
	{
		public abstract void Load ();
	
		public void	LoadFSMAction( string key, AbstractFSMAction action )
		{
			actionProvider.Register( key, action );
		}

		public void	LoadFSMConnection( string key, AbstractFSMConnection link )
		{
			edgeProvider.Register( key, link );
		}

		public void LoadFSMFlavour( string key, AbstractFSMFlavour flavour )
		{
			flavourProvider.Register( key, flavour );
		}

		private Provider<AbstractFSMAction>		actionProvider		= Provider<AbstractFSMAction>.instance;
		private Provider<AbstractFSMConnection>	edgeProvider		= Provider<AbstractFSMConnection>.instance;
		private Provider<AbstractFSMFlavour>    flavourProvider		= Provider<AbstractFSMFlavour>.instance;
	}
}
