/*
 * Sends the current agent toward a fixed point read from parameter 0, which may hold an Agent, a
 * SmartObject or a Vector3. One action object serves many agents, so Initialize caches each
 * agent's modules in dictionaries keyed by agent id, and Evaluate and Interupt look them up
 * through currentAgent.id. Evaluate issues the move once and then ends its own evaluation.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.FSM;
using UnityEngine;

namespace Fentanor.AI.FSM
{
    public class MoveToStaticFsmAction : AbstractFSMAction
    {
		/// <summary>
		/// Per-agent module caches filled by Initialize; Evaluate indexes them directly, so
		/// Initialize must already have run for the current agent.
		/// </summary>
		protected Dictionary<uint, NavigationModule>	                _agentIdToNavigationModule		= new Dictionary<uint, NavigationModule>();
		protected Dictionary<uint, LocomotionModule>                    _agentIdToLocomotionModule 		= new Dictionary<uint, LocomotionModule>();
		protected Dictionary<uint, BodyModule>                          _agentIdToBodyModule	   		= new Dictionary<uint, BodyModule>();

	    public override void    Initialize()
        {
            // The locomotion key alone guards all three caches because Initialize fills them
            // together.
            if (!_agentIdToLocomotionModule.ContainsKey(currentAgent.id))
            {
                _agentIdToLocomotionModule[currentAgent.id]  = currentAgent.GetModule<LocomotionModule>();
				_agentIdToNavigationModule[currentAgent.id]  = currentAgent.GetModule<NavigationModule>();
				_agentIdToBodyModule[currentAgent.id]		 = currentAgent.GetModule<BodyModule>();
            }
        }
        
		public override void    Evaluate()
        {
            Vector3 targetPosition = Vector3.zero;
			
			// Parameter 0 is tried as an Agent, then as a SmartObject, then as a Vector3; an Agent
			// target gives its actor's position at this moment only.
			if (HasData<Agent>(GetParametersSymbol(0))) targetPosition = AccessData<Agent>(GetParametersSymbol(0)).actor.position;
			else if (HasData<SmartObject>( GetParametersSymbol(0) ) ) targetPosition = AccessData<SmartObject>(GetParametersSymbol(0)).position;
			else targetPosition = AccessData<Vector3>(GetParametersSymbol(0));
			// A path is requested only when a navigation module with navigation support exists;
			// otherwise the locomotion module is restored and then told to move to the point.
			if (_agentIdToNavigationModule[currentAgent.id] != null && _agentIdToNavigationModule[currentAgent.id].navigationSupport != null)
				_agentIdToNavigationModule[currentAgent.id].FindPathTo(targetPosition, true);
			else
			{
	            _agentIdToLocomotionModule[currentAgent.id].Restore();
	            _agentIdToLocomotionModule[currentAgent.id].MoveTo(targetPosition);
			}

            // The move order goes out in a single pass, so evaluation stops at once.
            StopEvaluation();
        }

        public override void    Interupt()
        {
            // Skips agents for which Initialize never ran.
            if (_agentIdToLocomotionModule.ContainsKey(currentAgent.id))
            {
                _agentIdToLocomotionModule[currentAgent.id].Stop();
            }
        }

        public override void    Clean()
        {
        }

        public override AbstractFSMAction Clone()
        {
            return new MoveToStaticFsmAction();
        }
    }
}
