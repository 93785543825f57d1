/*
 * Watches the owner's pace changes to track each move toward the last node of the current path.
 * While a move is active, it asks every MoveCoverEffect each frame whether to stop locomotion
 * early. Initialize waits until the Locomotion, Animation, Archetype and Strafing modules all
 * exist on the owner, and only then binds the pace-change handler, the firing-tag handler and the
 * per-frame Update. A pace change from 0 to 1 records the destination, the straight-line distance
 * and the node count, and re-arms the effects. A change from 1 to 0 ends the move and clears the
 * cautious animator bool, which the firing tag also clears.
 */
using System;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.Type;
using CyneTor.Helper;
using CyneTor.Type;
using UnityEngine;
using System.Collections.Generic;


namespace CyneTor.AiModule
{
    public class MoveAnimationModule : AbstractModule
	{
		private Vector3 _destination;
		/// <summary>
		/// Name of the animator bool cleared when a move ends or firing starts; a non-empty
		/// constructor argument replaces the default.
		/// </summary>
		private string _cautiousKey = "Cautious";
		private uint _currentPaceId;
		private bool _moving;
		private float _pathDistance;
		private int _nodeCount;
		/// <summary>
		/// Holds a copy of the caller's list, so later changes to that list have no effect here.
		/// </summary>
		private List<MoveCoverEffect> _moveCoverEffects = new List<MoveCoverEffect>();
		private LocomotionModule _locomotionModule;
		private AnimationModule _animationModule;
		private ArchetypeModule _archetypeModule;
		private StrafingModule _strafingModule;
		/// <summary>
		/// Types still missing from the owner; setup finishes once this list is empty.
		/// </summary>
		private List<System.Type> _waitingModules = new List<System.Type>();

		public MoveAnimationModule(List<MoveCoverEffect> moveCoverEffects, string cautiousKey)
		{
			if (!String.IsNullOrEmpty(cautiousKey))
			{
				_cautiousKey = cautiousKey;
			}

			for (int i = 0; i < moveCoverEffects.Count; i++)
			{
				_moveCoverEffects.Add(moveCoverEffects[i]);
			}
		}

		public override void Initialize(Fentanor.AI.Core.Msa.Environment environment)
		{
			WaitModule<LocomotionModule>(owner);
			WaitModule<AnimationModule>(owner);
			WaitModule<ArchetypeModule>(owner);
			WaitModule<StrafingModule>(owner);
			// If every module is already present, setup completes right here.
			CheckRequiredModules();
		}

		private void RequiredModulesReady()
		{
			_locomotionModule = owner.GetModule<LocomotionModule>();
			_animationModule = owner.GetModule<AnimationModule>();
			_archetypeModule = owner.GetModule<ArchetypeModule>();
			_strafingModule = owner.GetModule<StrafingModule>();

			_archetypeModule.BindTagAdded(TagHelper.FIRING, FiringTagAddHandler);
			_locomotionModule.paceChanged.Bind(PaceChangedHandler);
			// Update runs from the environment's frame signal, and SetUpdate can switch it off and
			// on later.
			owner.environment.frameUpdated.Bind(Update);
		}

		public override void Pause()
		{ }

		public override void Resume()
		{ }

		public override void Reset()
		{
			// Only bindings that still exist are removed; the move state is left untouched.
			if (owner != null)
			{
				if (owner.environment != null && owner.environment.frameUpdated.HasCallback(new Action<Fentanor.AI.Core.Msa.Environment>(Update)))
					owner.environment.frameUpdated.Unbind(new Action<Fentanor.AI.Core.Msa.Environment>(Update));
				if (_locomotionModule != null && _locomotionModule.paceChanged.HasCallback(new Action<LocomotionModule, Pace>(PaceChangedHandler)))
					_locomotionModule.paceChanged.Unbind(new Action<LocomotionModule, Pace>(PaceChangedHandler));
				if (_archetypeModule != null && _archetypeModule.HasTagAddedBinding(TagHelper.FIRING, new Action<ArchetypeModule>(FiringTagAddHandler)))
					_archetypeModule.UnbindTagAdded(TagHelper.FIRING, new Action<ArchetypeModule>(FiringTagAddHandler));
			}
		}

		public override System.Type Type()
		{
			return typeof(MoveAnimationModule);
		}

		/// <summary>
		/// Safe to call repeatedly, since it binds only when unbound and unbinds only when bound.
		/// </summary>
		public void SetUpdate(bool hasToUpdate)
		{
			if (hasToUpdate && !owner.environment.frameUpdated.HasCallback(new Action<Fentanor.AI.Core.Msa.Environment>(Update)))
			{
				owner.environment.frameUpdated.Bind(Update);
			}
			else if (!hasToUpdate && owner.environment.frameUpdated.HasCallback(new Action<Fentanor.AI.Core.Msa.Environment>(Update)))
			{
				owner.environment.frameUpdated.Unbind(Update);
			}
		}

		public override void Update(Fentanor.AI.Core.Msa.Environment environment)
		{
			if (_moving)
			{
				// This is a straight-line distance to the final node, not the remaining path
				// length.
				float _distanceFromDestination = Vector3.Distance(owner.actor.transform.position, _destination);

				foreach (MoveCoverEffect mce in _moveCoverEffects)
				{
					// Every effect is checked each frame, so more than one can trigger a stop in
					// the same frame.
					if (mce.Check(_distanceFromDestination, _pathDistance, _nodeCount, _animationModule, _strafingModule, _archetypeModule))
					{
						_locomotionModule.StopCurrentPath();
						_locomotionModule.Stop();
					}
				}
			}
		}

		private void PaceChangedHandler(LocomotionModule locomotionModule, Pace pace)
		{
			// A null pace counts as pace 0.
			uint paceId = (pace != null ? pace.paceId : 0);
			// Only the changes 0 to 1 and 1 to 0 are handled. Other ids leave _currentPaceId
			// unchanged, so going from 1 to 2 keeps it at 1.
			if ((_currentPaceId == 0u) && (paceId == 1u))
			{
				// With no usable path, the destination is the current position and _moving stays
				// false, so Update does nothing.
				if (_locomotionModule.currentPath == null || _locomotionModule.currentPath.Nodes == null || _locomotionModule.currentPath.Nodes.Count <= 0)
				{
					_nodeCount = 0;
					_pathDistance = 0;
					_destination = owner.actor.transform.position;
					_moving = false;
				}
				else
				{
					_destination = _locomotionModule.currentPath.Nodes[_locomotionModule.currentPath.Nodes.Count - 1].content;
					// Straight-line distance from the start, so an actor at (0,0,0) with a last
					// node at (3,0,4) gets 5.
					_pathDistance = Vector3.Distance(owner.actor.transform.position, _destination);	
					_nodeCount = _locomotionModule.currentPath.Nodes.Count;
					_moving = true;
				}

				
				foreach (MoveCoverEffect mce in _moveCoverEffects)
				{
					// Clearing triggered at the start of each move lets every effect fire again on
					// this move.
					mce.triggered = false;
				}

				_currentPaceId = paceId;
			}
			else if ((_currentPaceId == 1u) && (paceId == 0u))
			{
				_moving = false;
				_animationModule.SetBool(_cautiousKey, false);
				_currentPaceId = paceId;
			}
		}

		private void FiringTagAddHandler(ArchetypeModule archetypeModule)
		{
			_animationModule.SetBool(_cautiousKey, false);
		}

		#region Helper

		/// <summary>
		/// Records T as awaited if it is missing and binds the module-added handler at most once.
		/// </summary>
		private void WaitModule<T>(Agent agent)
			where T : AbstractModule
		{
			T module = agent.GetModule<T>();
			if (module == null)
			{
				_waitingModules.Add(typeof(T));
				if (!agent.moduleAdded.HasCallback(ModuleAddedHandler))
					agent.moduleAdded.Bind(ModuleAddedHandler);
			}
		}

		private void ModuleAddedHandler(Agent agent, AbstractModule module)
		{
			// Matches the exact runtime type, so an instance of a subclass of an awaited type does
			// not count.
			int idx = _waitingModules.IndexOf(module.GetType());
			if (idx >= 0)
			{
				_waitingModules.RemoveAt(idx);
				CheckRequiredModules();
			}
		}

		private void CheckRequiredModules()
		{
			if(_waitingModules.Count == 0)
			{
				// Stops listening for new modules once nothing is awaited.
				owner.moduleAdded.Unbind(ModuleAddedHandler);
				RequiredModulesReady ();
			}
		}

		#endregion
	}
}
