/*
 * Moves an agent toward a target that may itself move, re-planning only when the target has
 * drifted beyond a threshold. Parameter 0 gives the target, read as an agent, a smart object or a
 * raw position; parameter 1 gives the threshold distance. Per-agent state is kept in dictionaries
 * keyed by agent id, so Initialize must run before Evaluate.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.FSM;
using UnityEngine;

namespace Fentanor.AI.FSM
{
	public class MoveToDynamicFSMAction : MoveToStaticFsmAction
	{
		public override AbstractFSMAction Clone()
		{
			return new MoveToDynamicFSMAction();
		}

		public override void Initialize()
		{
			base.Initialize();
			// Seeding with the agent's own position makes the first Evaluate re-plan once the
			// target lies farther than the threshold from the agent.
			_agentToLastDestination[currentAgent.id] = currentAgent.actor.position;
		    // Squared so Evaluate can compare against SqrMagnitude directly; a threshold of 2 is
		    // stored as 4.
		    _agentIdToSqrDelta[currentAgent.id]      = Mathf.Pow(AccessData<float>(GetParametersSymbol(1)), 2);
		}

		public override void Evaluate()
		{
			Vector3 targetPosition  = Vector3.zero;
		    float bodyRadius        = _agentIdToBodyModule[currentAgent.id].body.boundingSphereRadius;
			
			if (HasData<Agent>(GetParametersSymbol(0))) targetPosition = AccessData<Agent>(GetParametersSymbol(0)).actor.position;
			else if (HasData<SmartObject>( GetParametersSymbol(0) ) ) targetPosition = AccessData<SmartObject>(GetParametersSymbol(0)).position;
			else targetPosition = AccessData<Vector3>(GetParametersSymbol(0));

		    if (Vector3.SqrMagnitude(targetPosition - _agentToLastDestination[ currentAgent.id ]) > _agentIdToSqrDelta[currentAgent.id])
		    {
		        // Inside the body radius the agent stops instead of moving.
		        if (Vector3.SqrMagnitude(currentAgent.actor.position - targetPosition) <= bodyRadius * bodyRadius)
		            _agentIdToLocomotionModule[currentAgent.id].Stop();
		        else if (_agentIdToNavigationModule[currentAgent.id] != null && _agentIdToNavigationModule[currentAgent.id].navigationSupport != null)
                    _agentIdToNavigationModule[currentAgent.id].FindPathTo(targetPosition, true);
		        else
		        {
		            _agentIdToLocomotionModule[currentAgent.id].Restore();
		            _agentIdToLocomotionModule[currentAgent.id].MoveTo(targetPosition);            
		        }
		        // Updated only when re-planning, so slow drift builds up until it crosses the
		        // threshold.
		        _agentToLastDestination[currentAgent.id] = targetPosition;
		    }
		}
    
			private Dictionary<uint, Vector3>		_agentToLastDestination	= new Dictionary<uint, Vector3>();
		private Dictionary<uint, float>			_agentIdToSqrDelta		= new Dictionary<uint, float>();
	}
}
