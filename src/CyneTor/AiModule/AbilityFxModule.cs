/*
 * Plays in-game FX behaviours on the owner agent through the collection inherited from
 * AbstractFxModule, and also reports through fxEnded when a behaviour ends on its own. Initialize
 * gathers the owner's child renderers, including inactive ones, and leaves out those on the FX
 * layer. Initialize must run before PlayInGameFxBehaviour, because the collection is created
 * there. Reset clears the gathered renderers and disposes fxEnded.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Signal;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Type;
using CyneTor.Type.FX;
using CyneTor.UnityComponent.FX;
using UnityEngine;

namespace CyneTor.AiModule
{
	public class AbilityFxModule : AbstractFxModule
	{
		/// <summary>
		/// Null until Initialize finds at least one renderer, and empty if every renderer is on the
		/// FX layer.
		/// </summary>
		private List<Renderer> _renderers;
		
		private Signal<AbilityFxModule, FxEnum> _fxEnded = new Signal<AbilityFxModule, FxEnum>();
		public Signal<AbilityFxModule, FxEnum> fxEnded { get { return _fxEnded; } }

		public AbilityFxModule(SF_FxService fxService) : base(fxService)
		{
		}

		public override System.Type Type()
		{
			return typeof(AbilityFxModule);
		}
		
		public override void Initialize(Environment environment)
		{
			base.Initialize(environment);

			var renderers = owner.actor.gameObject.GetComponentsInChildren<Renderer>(true);
			var count = renderers.Length;
			
			if (count > 0)
			{
				_renderers = new List<Renderer>();
				
				for (int i = 0; i < count; ++i)
				{
					// The FX layer index is looked up again on each pass, and renderers on that
					// layer are skipped.
					if (renderers[i].gameObject.layer != LayerMask.NameToLayer(ShaderModel.FX_LAYER_NAME))
					{
						_renderers.Add(renderers[i]);
					}
				}
			}
		}
		
		public override void Reset()
		{
			base.Reset();

			if (_renderers != null)
			{
				_renderers.Clear();
			}

			_fxEnded.Dispose();
		}

		public bool IsInGameFxBehaviourRunning(FxEnum fxType)
		{
			// True only while the collection holds a behaviour of this type, and false before
			// Initialize has created the collection.
			return _fxCollection != null && _fxCollection.GetFxBehaviour(fxType) != null;
		}

		public override void PlayInGameFxBehaviour(FxEnum fxType, Agent sourceAgent, float lifetime, params object[] parameters)
		{
			// Unlike the base version, this also binds ended so that fxEnded hears about natural
			// completion; stopped still goes through the base release path.
			var behaviour = _fxCollection.AddFxBehaviour(fxType, sourceAgent, owner, lifetime, parameters);

			if (behaviour != null)
			{
				behaviour.ended.Bind(OnFxBehaviourEnded);
				behaviour.stopped.Bind(OnFxBehaviourStopped);
			}
		}

		protected void OnFxBehaviourEnded(FxEnum fxType)
		{
			// Fetches the behaviour by type, so it must still be in the collection when ended
			// fires. Only the ended binding is removed, and the behaviour itself is not released
			// here.
			var behaviour = _fxCollection.GetFxBehaviour(fxType);
			behaviour.ended.Unbind(OnFxBehaviourEnded);

			_fxEnded.Execute(this, fxType);
		}
	}
}
