/*
 * Base for loaders that register behaviour-tree actions, decorators and events under string keys.
 * A subclass implements Load and calls the three LoadBT methods, and each method forwards its
 * entry to the provider fetched from Provider<T>.instance for that type.
 */
using Fentanor.Collection;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.EventBehaviourNode;
using FentanorCore.AI.Core.Msa.Module.Behaviour.BehaviourDecorator;

namespace Fentanor.Loader
{
	public abstract class AbstractBTLoader
	{
		public abstract void Load ();

		public void LoadBTAction(string key, ActionBehaviourNode action)
		{
			_actionProvider.Register(key, action);
		}

		public void LoadBTDecorator(string key, AbstractBehaviourNodeDecorator decorator)
		{
			_decoratorProvider.Register(key, decorator);
		}

		public void LoadBTEvent(string key, EventBehaviourContent evt)
		{
			_eventProvider.Register(key, evt);
		}

		/// <summary>
		/// Each provider is fetched once, when the loader object is constructed.
		/// </summary>
		private Provider<ActionBehaviourNode>					_actionProvider		= Provider<ActionBehaviourNode>.instance;
		private Provider<AbstractBehaviourNodeDecorator>		_decoratorProvider	= Provider<AbstractBehaviourNodeDecorator>.instance;
		private Provider<EventBehaviourContent>					_eventProvider	    = Provider<EventBehaviourContent>.instance;
	}
}
