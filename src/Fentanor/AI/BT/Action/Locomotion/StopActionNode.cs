/*
 * Stops an agent's locomotion: Start caches the agent's LocomotionModule by agent id, Step calls
 * Stop on it, and Complete always returns true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Fentanor.AI.Core.Msa.Module;

namespace Fentanor.AI.BT.Action.Locomotion
{
	[BehaviourNode(parentTypeFilter = "BehaviourDecaNode,BehaviourCompositeNode,BehaviourOctaNode,BehaviourLambdaNode", iconPath = "bt-icon-modulation")]
	public class StopActionNode : ActionBehaviourNode
	{
		public override AbstractBehaviourNode Clone()
		{
			return new StopActionNode();
		}

		public override void Start()
		{
			if(!this._agentIdToLocomotion.ContainsKey(this.currentAgent.id))
				this._agentIdToLocomotion[this.currentAgent.id] = this.currentAgent.GetModule<LocomotionModule>();
		}

		/// <summary>
		/// Step relies on Start having cached the module for this agent, because the dictionary
		/// indexer throws KeyNotFoundException on a missing id.
		/// </summary>
		public override void Step()
		{
			this._agentIdToLocomotion[this.currentAgent.id].Stop();
		}

		public override bool Complete()
		{
			return true;
		}

		//Optimization Ref pour chaque agent
		protected Dictionary<uint, LocomotionModule> _agentIdToLocomotion = new Dictionary<uint, LocomotionModule>();
	}
}
