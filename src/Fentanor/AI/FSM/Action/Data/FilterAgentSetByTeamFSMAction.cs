/*
 * Narrows the agent set given as the first parameter so it keeps only agents whose team matches
 * the team the environment finds by the name in the second parameter. Any predicate already on the
 * set is combined with the team test using logical AND.
 */
using System;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.Type;

namespace Fentanor.AI.FSM.Action.Data
{
    public class FilterAgentSetByTeamFSMAction : AbstractFSMAction
    {
        #region implemented abstract members of AbstractFSMAction

        public override AbstractFSMAction Clone()
        {
            return new FilterAgentSetByTeamFSMAction();
        }

        public override void Evaluate()
        {
            var agentSet = AccessData<AgentSet>(GetParametersSymbol(0));
            var team = currentAgent.environment.GetTeamByName(AccessData<string>(GetParametersSymbol(1)));

            // The earlier predicate is copied into a local before Where is called, so the new
            // lambda calls that earlier filter and not whatever the field holds after Where runs.
            var where = agentSet.where;
            if(agentSet.where!=null)
            {
                agentSet.Where(x =>
                               {
                                    return where(x)&&x.team==team;
                               });
            }
            else
            {
                agentSet.Where(x =>
                               {
                                    return x.team==team;
                               });
            }
        }
        #endregion
    }
}
