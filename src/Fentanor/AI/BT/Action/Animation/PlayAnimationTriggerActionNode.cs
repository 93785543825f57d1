/*
 * Behaviour-tree action nodes that drive an agent's AnimationModule. The trigger node and its
 * bool, int and float subclasses read parameter 0 as an animator parameter name, optionally read
 * parameter 1 as the value, apply it in Start and report completion at once. The two wait nodes
 * register an end callback in Start and report completion only after that callback flips a
 * per-agent flag. Every node keeps its state in dictionaries keyed by the current agent's id, so
 * one node instance holds separate module references, flags and names for each agent it runs on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Fentanor.AI.Core.Msa.Module;

namespace Fentanor.AI.BT.Action.Animation
{
	/// <summary>
	/// Fires the trigger named by parameter 0 in Start; Step does nothing and Complete always
	/// returns true, so no waiting takes place.
	/// </summary>
	[BehaviourNode(parentTypeFilter = "BehaviourDecaNode,BehaviourCompositeNode,BehaviourOctaNode,BehaviourLambdaNode", iconPath = "bt-icon-modulation")]
	public class PlayAnimationTriggerActionNode : ActionBehaviourNode
	{
		/// <summary>
		/// The clone starts with an empty module cache, which fills lazily per agent on its first
		/// Start.
		/// </summary>
		public override AbstractBehaviourNode Clone()
		{
			return new PlayAnimationTriggerActionNode();
		}

		public override void Start()
		{
			// The module is looked up once per agent id and reused on later starts; every method
			// below repeats this check before indexing the dictionary.
			if(!this._agentIdToAnimation.ContainsKey(this.currentAgent.id))
				this._agentIdToAnimation[this.currentAgent.id] = this.currentAgent.GetModule<AnimationModule>();

			this._agentIdToAnimation[this.currentAgent.id].Trigger(this.AccessData<string>(this.GetParametersSymbol(0)));
		}

		public override void Step()
		{
		}

		public override bool Complete()
		{
			return true;
		}

		//Optimization Ref pour chaque agent
		protected Dictionary<uint, AnimationModule> _agentIdToAnimation = new Dictionary<uint, AnimationModule>();
	}

	/// <summary>
	/// Sets the bool named by parameter 0 to parameter 1 in Start, and resets it to false in both
	/// Interrupt and Terminate; Complete is inherited and returns true.
	/// </summary>
	[BehaviourNode(parentTypeFilter = "BehaviourDecaNode,BehaviourCompositeNode,BehaviourOctaNode,BehaviourLambdaNode", iconPath = "bt-icon-modulation")]
	public class PlayAnimationBoolTriggerActionNode : PlayAnimationTriggerActionNode
	{
		public override AbstractBehaviourNode Clone()
		{
			return new PlayAnimationBoolTriggerActionNode();
		}

		public override void Start()
		{
			// Both bindings are made for the current agent before the bool is set, and Interrupt
			// and Terminate below clear that same parameter to false.
			this.BindTreeInteruption(this.currentAgent);

			this.BindTreeTerminate(this.currentAgent);

			if(!this._agentIdToAnimation.ContainsKey(this.currentAgent.id))
				this._agentIdToAnimation[this.currentAgent.id] = this.currentAgent.GetModule<AnimationModule>();

			this._agentIdToAnimation[this.currentAgent.id].SetBool(this.AccessData<string>(this.GetParametersSymbol(0)), this.AccessData<bool>(this.GetParametersSymbol(1)));
		}

		public override void Interrupt()
		{
			// The module is fetched here too, so resetting the bool does not depend on Start
			// having already cached it for this agent.
			if(!this._agentIdToAnimation.ContainsKey(this.currentAgent.id))
				this._agentIdToAnimation[this.currentAgent.id] = this.currentAgent.GetModule<AnimationModule>();

			this._agentIdToAnimation[this.currentAgent.id].SetBool(this.AccessData<string>(this.GetParametersSymbol(0)), false);
		}

		public override void Terminate()
		{
			if(!this._agentIdToAnimation.ContainsKey(this.currentAgent.id))
				this._agentIdToAnimation[this.currentAgent.id] = this.currentAgent.GetModule<AnimationModule>();

			this._agentIdToAnimation[this.currentAgent.id].SetBool(this.AccessData<string>(this.GetParametersSymbol(0)), false);
		}
	}

	/// <summary>
	/// Same flow as the base trigger node but calls SetInteger with parameter 1 read as an int;
	/// nothing is reset on interrupt.
	/// </summary>
	[BehaviourNode(parentTypeFilter = "BehaviourDecaNode,BehaviourCompositeNode,BehaviourOctaNode,BehaviourLambdaNode", iconPath = "bt-icon-modulation")]
	public class PlayAnimationIntTriggerActionNode : PlayAnimationTriggerActionNode
	{
		public override AbstractBehaviourNode Clone()
		{
			return new PlayAnimationIntTriggerActionNode();
		}

		public override void Start()
		{
			if(!this._agentIdToAnimation.ContainsKey(this.currentAgent.id))
				this._agentIdToAnimation[this.currentAgent.id] = this.currentAgent.GetModule<AnimationModule>();

			this._agentIdToAnimation[this.currentAgent.id].SetInteger(this.AccessData<string>(this.GetParametersSymbol(0)), this.AccessData<int>(this.GetParametersSymbol(1)));
		}
	}

	/// <summary>
	/// Same flow as the base trigger node but calls SetFloat with parameter 1 read as a float;
	/// nothing is reset on interrupt.
	/// </summary>
	[BehaviourNode(parentTypeFilter = "BehaviourDecaNode,BehaviourCompositeNode,BehaviourOctaNode,BehaviourLambdaNode", iconPath = "bt-icon-modulation")]
	public class PlayAnimationFloatTriggerActionNode : PlayAnimationTriggerActionNode
	{
		public override AbstractBehaviourNode Clone()
		{
			return new PlayAnimationFloatTriggerActionNode();
		}

		public override void Start()
		{
			if(!this._agentIdToAnimation.ContainsKey(this.currentAgent.id))
				this._agentIdToAnimation[this.currentAgent.id] = this.currentAgent.GetModule<AnimationModule>();

			this._agentIdToAnimation[this.currentAgent.id].SetFloat(this.AccessData<string>(this.GetParametersSymbol(0)), this.AccessData<float>(this.GetParametersSymbol(1)));
		}
	}

	/// <summary>
	/// Waits until the clip named by parameter 0 reports its end; parameter 1 is read as a float
	/// and passed to the clip-ended binding.
	/// </summary>
	[BehaviourNode(parentTypeFilter = "BehaviourDecaNode,BehaviourCompositeNode,BehaviourOctaNode,BehaviourLambdaNode", iconPath = "bt-icon-modulation")]
	public class WaitAnimationClipActionNode : ActionBehaviourNode
	{
		public override AbstractBehaviourNode Clone()
		{
			return new WaitAnimationClipActionNode();
		}

		public override void Start()
		{
			this.BindTreeInteruption(this.currentAgent);

			if(!this._agentIdToAnimation.ContainsKey(this.currentAgent.id))
				this._agentIdToAnimation[this.currentAgent.id] = this.currentAgent.GetModule<AnimationModule>();

			// A true result here is treated as failure: a warning with the agent id, the
			// GameObject name or "Null GameObject", and the clip name is logged, and the return
			// skips the flag, the name and the binding.
			if(this._agentIdToAnimation[this.currentAgent.id].HasAnimationClipEnded(this.AccessData<string>(this.GetParametersSymbol(0)), this.AnimationEndedHandler))
			{
				UnityEngine.Debug.LogWarningFormat("WaitAnimationClip Fail for agent {0} [{1}] and animation name '{2}'", this.currentAgent.id, this.currentAgent.actor != null && this.currentAgent.actor.gameObject != null ? this.currentAgent.actor.gameObject.name : "Null GameObject", this.AccessData<string>(this.GetParametersSymbol(0)));

				this.Fail();

				return;
			}

			// The flag is reset before binding so Complete returns false until the handler runs,
			// even if this agent finished an earlier wait.
			this._agentIdToAnimationEnded[this.currentAgent.id]		= false;
			// The name is stored so the handler and Interrupt unbind with the exact name used when
			// binding.
			this._agentIdToAnimationName[this.currentAgent.id]		= this.AccessData<string>(this.GetParametersSymbol(0));

			this._agentIdToAnimation[this.currentAgent.id].BindAnimationClipEnded(this._agentIdToAnimationName[this.currentAgent.id], this.AccessData<float>(this.GetParametersSymbol(1)), this.AnimationEndedHandler);
		}

		/// <summary>
		/// Looks up by the module owner's id rather than currentAgent, so the flag set belongs to
		/// the agent whose clip ended; unbinding first means the handler fires once per bind.
		/// </summary>
		private void AnimationEndedHandler(AnimationModule animation, int hash, string animName)
		{
			this._agentIdToAnimation[animation.owner.id].UnbindAnimationClipEnded(this._agentIdToAnimationName[animation.owner.id], this.AnimationEndedHandler);

			this._agentIdToAnimationEnded[animation.owner.id] = true;
		}

		/// <summary>
		/// Requires Start to have stored the module and name for this agent, since the dictionary
		/// indexers throw KeyNotFoundException otherwise; the handler is unbound only when
		/// HasAnimationClipEnded returns true.
		/// </summary>
		public override void Interrupt()
		{
			if(this._agentIdToAnimation[this.currentAgent.id].HasAnimationClipEnded(this._agentIdToAnimationName[this.currentAgent.id], this.AnimationEndedHandler))
				this._agentIdToAnimation[this.currentAgent.id].UnbindAnimationClipEnded(this._agentIdToAnimationName[this.currentAgent.id], this.AnimationEndedHandler);
		}

		public override void Step()
		{
		}

		/// <summary>
		/// Returns the flag reset by Start and set by the handler; it stays false until the end
		/// callback arrives.
		/// </summary>
		public override bool Complete()
		{
			return this._agentIdToAnimationEnded[this.currentAgent.id];
		}

		//Optimization Ref pour chaque agent
		protected Dictionary<uint, AnimationModule>	_agentIdToAnimation					= new Dictionary<uint, AnimationModule>();
		/// <summary>
		/// Set to false in Start and to true in the handler; read by Complete.
		/// </summary>
		protected Dictionary<uint, bool>			_agentIdToAnimationEnded			= new Dictionary<uint, bool>();
		/// <summary>
		/// Clip name per agent, captured in Start from parameter 0.
		/// </summary>
		protected Dictionary<uint, string>			_agentIdToAnimationName				= new Dictionary<uint, string>();
	}

	/// <summary>
	/// Same flow as the clip wait, but the end binding and unbinding go through the state-ended
	/// calls and no duration parameter is passed.
	/// </summary>
	[BehaviourNode(parentTypeFilter = "BehaviourDecaNode,BehaviourCompositeNode,BehaviourOctaNode,BehaviourLambdaNode", iconPath = "bt-icon-modulation")]
	public class WaitAnimationStateActionNode : ActionBehaviourNode
	{
		public override AbstractBehaviourNode Clone()
		{
			return new WaitAnimationStateActionNode();
		}

		public override void Start()
		{
			this.BindTreeInteruption(this.currentAgent);

			if(!this._agentIdToAnimation.ContainsKey(this.currentAgent.id))
				this._agentIdToAnimation[this.currentAgent.id] = this.currentAgent.GetModule<AnimationModule>();

			if(this._agentIdToAnimation[this.currentAgent.id].HasAnimationClipEnded(this.AccessData<string>(this.GetParametersSymbol(0)), this.AnimationEndedHandler))
			{
				UnityEngine.Debug.LogWarningFormat("WaitAnimationState Fail for agent {0} [{1}] and animation name '{2}'", this.currentAgent.id, this.currentAgent.actor != null && this.currentAgent.actor.gameObject != null ? this.currentAgent.actor.gameObject.name : "Null GameObject", this.AccessData<string>(this.GetParametersSymbol(0)));

				this.Fail();

				return;
			}

			this._agentIdToAnimationEnded[this.currentAgent.id]		= false;
			this._agentIdToAnimationName[this.currentAgent.id]		= this.AccessData<string>(this.GetParametersSymbol(0));

			// Unlike the clip variant, the state binding takes only the name and the handler.
			this._agentIdToAnimation[this.currentAgent.id].BindAnimationStateEnded(this._agentIdToAnimationName[this.currentAgent.id], this.AnimationEndedHandler);
		}

		private void AnimationEndedHandler(AnimationModule animation, int hash, string animName)
		{
			this._agentIdToAnimation[animation.owner.id].UnbindAnimationStateEnded(this._agentIdToAnimationName[animation.owner.id], this.AnimationEndedHandler);

			this._agentIdToAnimationEnded[animation.owner.id] = true;
		}

		public override void Interrupt()
		{
			if(this._agentIdToAnimation[this.currentAgent.id].HasAnimationStateEnded(this._agentIdToAnimationName[this.currentAgent.id], this.AnimationEndedHandler))
				this._agentIdToAnimation[this.currentAgent.id].UnbindAnimationStateEnded(this._agentIdToAnimationName[this.currentAgent.id], this.AnimationEndedHandler);
		}

		public override void Step()
		{
		}

		public override bool Complete()
		{
			return this._agentIdToAnimationEnded[this.currentAgent.id];
		}

		//Optimization Ref pour chaque agent
		protected Dictionary<uint, AnimationModule>	_agentIdToAnimation					= new Dictionary<uint, AnimationModule>();
		protected Dictionary<uint, bool>			_agentIdToAnimationEnded			= new Dictionary<uint, bool>();
		protected Dictionary<uint, string>			_agentIdToAnimationName				= new Dictionary<uint, string>();
	}
}
