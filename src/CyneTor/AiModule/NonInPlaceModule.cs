/*
 * Keeps the owner's actor position in step with animations whose motion moves the character's bone
 * hierarchy away from the actor root. After the Locomotion, Animation, Archetype and Blackboard
 * modules are present, it binds handlers for the tag breakers and a clip-ended handler for the
 * first listed animation. When that clip ends, ResyncRootToBip chooses a target position, triggers
 * RootSync and asks to be told of the next animation change. The actor is moved only when layer 0
 * changes to a state that is not in the list. The awaited clip then moves to the next name in the
 * list, wrapping around. Breaker tags cut a DEPLOY short, moving the actor to its deploy cover
 * when there is one.
 */
using System;
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using UnityEngine;
using CyneTor.Helper;
using CyneTor.Type;

namespace CyneTor.AiModule
{
	public class NonInPlaceModule : AbstractModule
	{
		/// <summary>
		/// Each of these flags is used once and cleared after being applied.
		/// </summary>
		public bool useSnapPosition;
		public bool useSnapLookAt;
		public bool useSyncSnapLookAt;
		public bool useSyncSnapPosition;
		public Vector3 snapPosition = new Vector3();
		public Vector3 snapLookAt = new Vector3();
		/// <summary>
		/// These transforms are read when the snap happens, so their position at that moment is
		/// used.
		/// </summary>
		public Transform syncSnapPosition;
		public Transform syncSnapLookAt;

		private List<string> _notInPlaceAnimationNames;
		private AnimationModule _animationModule;
		/// <summary>
		/// Index of the animation whose clip end is awaited; it wraps back to 0 after the last
		/// name.
		/// </summary>
		private int _notInPlaceIndex = 0;
		private Transform _actorTransform;
		private LocomotionModule _locomotionModule;
		private ArchetypeModule _archetypeModule;
		private BlackboardModule _blackboardModule;

		/// <summary>
		/// Adding any of these tags to the owner interrupts a DEPLOY in progress.
		/// </summary>
		public List<string> TAG_BREACKERS = new List<string>()
		{
			"STUN",
			"STUNNED",
			"BURST",
			"HOLD",
			"HOLD_RUNNING",
			"AIRSTRIKE_EXPLOSION",
			"ROOT"
		};

		/// <summary>
		/// Target position stored by Snap, applied later by SnapAsync.
		/// </summary>
		private Vector3 _snapPosition = new Vector3();

		public NonInPlaceModule(List<string> notInPlaceAnimationNames)
		{
			_notInPlaceAnimationNames = new List<string>();
			for (int i = 0; i < notInPlaceAnimationNames.Count; i++)
			{
				_notInPlaceAnimationNames.Add(notInPlaceAnimationNames[i]);
			}
		}

		/// <summary>
		/// The path is requested again only on the first SnapAsync, because nothing resets this
		/// counter.
		/// </summary>
		private int count = 0;
		private List<System.Type> _waitingModules = new List<System.Type>();

		public override void Initialize(Fentanor.AI.Core.Msa.Environment environment)
		{
			WaitModule<LocomotionModule>(owner);
			WaitModule<AnimationModule>(owner);
			WaitModule<ArchetypeModule>(owner);
			WaitModule<BlackboardModule>(owner);
			CheckRequiredModules();
		}

		private void RequiredModulesReady()
		{
			_locomotionModule = owner.GetModule<LocomotionModule>();
			_animationModule = owner.GetModule<AnimationModule>();
			_archetypeModule = owner.GetModule<ArchetypeModule>();
			_blackboardModule = owner.GetModule<BlackboardModule>();

			foreach (string a in TAG_BREACKERS)
			{
				_archetypeModule.BindTagAdded(a, BreackTagAdded);
			}

			// With an empty list no clip end is watched, so a resync comes only from breaker tags
			// or outside calls.
			if (_notInPlaceAnimationNames.Count > 0)
			{
				_animationModule.BindAnimationClipEnded(_notInPlaceAnimationNames[0], 1.0f, NonInPlaceAnimationEnded);
			}

			_actorTransform = owner.actor.transform;
		}

		void BreackTagAdded(ArchetypeModule a)
		{
			// Does nothing unless DEPLOY is present, and removes that tag first.
			if (_archetypeModule.HasTag("DEPLOY"))
			{
				_archetypeModule.RemoveTag("DEPLOY");

				// When a deploy cover is stored, the actor jumps straight to it with no deferred
				// snap.
				if (_blackboardModule.data.ContainKey(BlackboardHelper.DEPLOY_COVER) && _blackboardModule.data.Get<SmartObject>(BlackboardHelper.DEPLOY_COVER) != null)
				{
					SmartObject cover = _blackboardModule.data.Get<SmartObject>(BlackboardHelper.DEPLOY_COVER);
					_locomotionModule.Stop();
					_locomotionModule.actor.position = cover.position;
					_locomotionModule.actor.transform.position = cover.position;
					_animationModule.Trigger("RootSync");
				}
				else
				{
					// With no cover, both position flags are cleared so the resync falls back to
					// the Bip offset.
					useSnapPosition = false;
					useSyncSnapPosition = false;
					ResyncRootToBip();
				}
			}
		}

		public override void Pause()
		{ }

		public override void Resume()
		{ }

		public override void Reset()
		{
			if (_animationModule != null && _animationModule.animationChanged.HasCallback(new Action<AnimationModule, int, string>(AnimationChanged)))
				_animationModule.animationChanged.Unbind(new Action<AnimationModule, int, string>(AnimationChanged));
		}

		public override System.Type Type()
		{
			return typeof(NonInPlaceModule);
		}

		public override void Update(Fentanor.AI.Core.Msa.Environment environment)
		{ }

		private void NonInPlaceAnimationEnded(AnimationModule a, int hash, string name)
		{
			// The current clip is unbound before the next one is bound, so only one clip end is
			// awaited at a time; with 3 names, index 2 wraps to 0.
			_animationModule.UnbindAnimationClipEnded(name, NonInPlaceAnimationEnded);
			ResyncRootToBip();
			_notInPlaceIndex++;
			if (_notInPlaceIndex == _notInPlaceAnimationNames.Count)
			{
				_notInPlaceIndex = 0;
			}
			_animationModule.BindAnimationClipEnded(_notInPlaceAnimationNames[_notInPlaceIndex], 1.0f, NonInPlaceAnimationEnded);
		}

		public void ResyncRootToBip()
		{
			if (!useSnapPosition && !useSyncSnapPosition)
			{
				// Moves the actor horizontally to its Bip child and keeps its own height. An actor
				// at (1,0,1) with Bip at (1.5,0.9,2) snaps to (1.5,0,2).
				Transform bip = _actorTransform.Find("_root/Bip");
				Vector3 delta = bip.position - _actorTransform.position;
				delta.y = 0;
				Vector3 newPosition = _actorTransform.position;
				newPosition += delta;
				Snap(newPosition);
			}
			else if (useSnapPosition)
			{
				Snap(snapPosition);
				useSnapPosition = false;
			}
			else if (useSyncSnapPosition)
			{
				Snap(syncSnapPosition.position);
				useSyncSnapPosition = false;
			}

			// RootSync is triggered in every branch, even though the actual move waits for the
			// next animation change.
			_animationModule.Trigger("RootSync");
		}

		/// <summary>
		/// Only stores the target; the guard keeps AnimationChanged from being bound twice.
		/// </summary>
		public void Snap(Vector3 position)
		{
			_snapPosition = position;

			if (!_animationModule.animationChanged.HasCallback(new Action<AnimationModule, int, string>(AnimationChanged)))
				_animationModule.animationChanged.Bind(new Action<AnimationModule, int, string>(AnimationChanged));
		}

		private void AnimationChanged(AnimationModule animationModule, int fullPathHash, string name)
		{
			bool matchInLayer = false;
			// On a match, name is replaced by the full layer-0 name; without a match, nothing is
			// done.
			if (owner.environment.GetModel<Model.AnimatorInfoModel>().TryGetFullNameFromLayer(fullPathHash, 0, out name))
			{
				matchInLayer = true;
			}
			// Waits until layer 0 enters an animation that is not in the list, then unbinds, so
			// each Snap moves the actor once.
			if (!_notInPlaceAnimationNames.Contains(name) && matchInLayer)
			{
				animationModule.animationChanged.Unbind(new Action<AnimationModule, int, string>(AnimationChanged));

				SnapAsync(_snapPosition);
			}
		}
		private void SnapAsync(Vector3 position)
		{
			// The logical position and the transform are both set so they agree after the jump.
			_locomotionModule.Stop();
			_locomotionModule.actor.position = position;
			_locomotionModule.actor.transform.position = position;
			if (count == 0)
			{
				count++;
				NavigationModule navigation = _locomotionModule.owner.GetModule<NavigationModule>();
				// Requires the current path to have at least one node, since its last node is the
				// new destination.
				navigation.FindPathTo(_locomotionModule.currentPath.Nodes[_locomotionModule.currentPath.Nodes.Count - 1].content, true);
			}

			if (useSnapLookAt)
			{
				// The look-at flags are also used once; the fixed snapLookAt wins when both are
				// set.
				_locomotionModule.LookAt(snapLookAt, 0.05f);
				useSnapLookAt = false;
			}
			else if (useSyncSnapLookAt)
			{
				_locomotionModule.LookAt(syncSnapLookAt.position, 0.05f);
				useSyncSnapLookAt = false;
			}
		}

		#region Helper

		/// <summary>
		/// Same waiting scheme as in MoveAnimationModule: setup runs once all four module types
		/// have been added.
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
			int idx = _waitingModules.IndexOf(module.GetType());
			if (idx >= 0)
			{
				_waitingModules.RemoveAt(idx);
				CheckRequiredModules();
			}
		}

		private void CheckRequiredModules()
		{
			if (_waitingModules.Count == 0)
			{
				owner.moduleAdded.Unbind(ModuleAddedHandler);
				RequiredModulesReady();
			}
		}

		#endregion
	}
}
