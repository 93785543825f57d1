/*
 * Finds a navigation support in the running agent's environment by the name in the first parameter
 * and assigns it to the agent's navigation module, then stops evaluating. Navigation modules are
 * cached per agent id on first Initialize.
 */
using System;
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.AI.Navmesh;
using Fentanor.Type;

namespace Fentanor.AI.FSM.Action.Navigation
{
    public class DefineNavigationSupportFSMAction : AbstractFSMAction
    {
        private Dictionary<uint, NavigationModule> _agentIdToNavigation = new Dictionary<uint, NavigationModule>();

        #region implemented abstract members of AbstractFSMAction

        public override AbstractFSMAction Clone()
        {
            return new DefineNavigationSupportFSMAction();
        }

		public override void Initialize()
		{
			if(!_agentIdToNavigation.ContainsKey(currentAgent.id)) _agentIdToNavigation[currentAgent.id] = currentAgent.GetModule<NavigationModule>();
		}

        public override void Evaluate()
        {
			AbstractNavigationSupport nav = currentAgent.environment.GetNavigationSupport(currentAgent, AccessData<string>(GetParametersSymbol(0)));
            // The support is reassigned only when it differs by reference, so repeated runs with
            // the same name skip DefineNavigationSupport.
            if(_agentIdToNavigation[currentAgent.id].navigationSupport!=nav) _agentIdToNavigation[currentAgent.id].DefineNavigationSupport(nav);
            StopEvaluation();
        }
        #endregion
    }
}
