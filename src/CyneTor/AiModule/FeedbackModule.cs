/*
 * Drives an on-screen marker for the owner agent. The marker follows the agent's LocomotionModule
 * moves, can be shown or hidden, and is destroyed when the environment removes the owner. If the
 * LocomotionModule is not on the agent at Initialize, binding waits for moduleAdded. LaunchText
 * forwards the text through textChanged.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Signal;
using CyneTor.UnityComponent;
using UnityEngine;

namespace CyneTor.AiModule
{
	public class FeedbackModule : AbstractModule
	{
		private Signal<string> _textChanged = new Signal<string>();
		public Signal<string> textChanged { get { return _textChanged; } }
		
		private SoldierMarkerMonoBehaviour _soldierMarker;
		private LocomotionModule _locomotionModule;
		private Environment _environment;

		public FeedbackModule(MonoBehaviour a, SoldierMarkerMonoBehaviour soldierMarker)
		{
			_soldierMarker = soldierMarker;
		}
		
		public void LaunchText (string textToDisplay, Color color)
		{
			_textChanged.Execute(textToDisplay);
		}

		public void ShowOrderSelection()
		{
			_soldierMarker.Show();
		}
		
		public void HideOrderSelection ()
		{
			_soldierMarker.Hide();
		}
		
		public override void Initialize(Environment environment)
		{
			_environment = environment;
			_locomotionModule = _owner.GetModule<LocomotionModule>();
			environment.agentRemoved.Bind(AgentRemovedHandler);
			if (_locomotionModule == null)
			{
				_owner.moduleAdded.Bind(ModuleAddedHandler);
			}
			else
			{
				LocomotionModuleAddedHandler();
			}
		}

		private void ModuleAddedHandler(Agent agent, AbstractModule module)
		{
			if (module is LocomotionModule)
			{
				_locomotionModule = (LocomotionModule) module;
				// Unbinds after the first LocomotionModule arrives, so later module additions are
				// ignored.
				agent.moduleAdded.Unbind(ModuleAddedHandler);
				LocomotionModuleAddedHandler();
			}
		}

		private void LocomotionModuleAddedHandler()
		{
			_locomotionModule.moved.Bind(AgentMovedHandler);
		}

		private void AgentMovedHandler(LocomotionModule module)
		{
			// Places the marker 0.1 units above the actor; for example, an actor at (2, 0, 5) puts
			// it at (2, 0.1, 5).
			_soldierMarker.transform.position = module.actor.position + Vector3.up*0.1f;
		}

		private void AgentRemovedHandler(Agent agent)
		{
			// Every agent removal reaches this handler, but only the owner's removal unbinds it
			// and destroys the marker object. The moved binding on the locomotion module is not
			// removed here.
			if (agent == _owner)
			{
				_environment.agentRemoved.Unbind(AgentRemovedHandler);
				if (_soldierMarker != null)
					GameObject.Destroy(_soldierMarker.gameObject);
			}
		}

		public override void Pause()
		{}

		public override void Reset()
		{}

		public override void Resume()
		{}

		public override System.Type Type()
		{
			return typeof(FeedbackModule);
		}

		public override void Update(Environment environment)
		{}
	}
}
