/*
 * Makes the running agent's locomotion follow a waypoint graph, fetched from the environment's
 * path manager by the name in the first parameter, then stops evaluating.
 */
using System;
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.AI.Navmesh;
using Fentanor.Collection;
using Fentanor.Type;

namespace Fentanor.AI.FSM.Action.Navigation
{
    public class FollowWaypointGraphFSMAction : AbstractFSMAction
    {
        private Dictionary<uint, LocomotionModule> _agentIdToLocomotion = new Dictionary<uint, LocomotionModule>();

        #region implemented abstract members of AbstractFSMAction

        public override AbstractFSMAction Clone()
        {
            return new FollowWaypointGraphFSMAction();
        }

		public override void Initialize()
		{
			if(!_agentIdToLocomotion.ContainsKey(currentAgent.id)) _agentIdToLocomotion[currentAgent.id] = currentAgent.GetModule<LocomotionModule>();
		}

        public override void Evaluate()
        {
            // The graph is looked up again on every Evaluate; Initialize must already have cached
            // a locomotion module for this agent id.
            _agentIdToLocomotion[currentAgent.id].FollowPath(currentAgent.environment.pathManager.GetWaypointsGraph(AccessData<string>(GetParametersSymbol(0))));
            StopEvaluation(); 
        }
        #endregion
    }
}
