/*
 * Two actions remove an agent from its environment and then destroy its actor's Unity game object.
 * One acts on the agent given as the first parameter; the other acts on the agent running the
 * state machine. Evaluate asks for removal, subscribes to the agent's removed event and switches
 * the action to waiting. The removal handler destroys the actor object and sets the evaluation
 * mode to terminate.
 */
using System;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.Type;
using Object = UnityEngine.Object;

namespace Fentanor.AI.FSM.Action
{
    public class DestroyAgentFSMAction : AbstractFSMAction
    {
		public override void Initialize()
		{
		}

        public override void Evaluate()
        {
            var agent = AccessData<Agent>(GetParametersSymbol(0));
            // A null agent, or one with no environment, is left alone and the evaluation mode
            // stays as it was.
            if(agent!=null&&agent.environment!=null) 
            {
                agent.environment.RemoveAgent(agent);
                // The handler is bound only after RemoveAgent has been requested, so it reacts
                // only to a removed event raised after this point.
                agent.removed.Bind(AgentRemovedHandler);
                evaluateMethod = FSMEvaluationEnum.WAIT_FOR_AGENT;
            }
        }

        private void AgentRemovedHandler(Agent agent)
        {
            // Both null checks let the action finish for agents that have no scene object; it
            // terminates either way.
            if(agent.actor!=null&&agent.actor.gameObject!=null) Object.Destroy(agent.actor.gameObject);
			evaluateMethod = FSMEvaluationEnum.TERMINATE;
        }

        #region implemented abstract members of AbstractFSMAction
        public override AbstractFSMAction Clone()
        {
            return new DestroyAgentFSMAction();
        }
        #endregion
    }

    public class SuicideAgentFSMAction : AbstractFSMAction
    {
		public override void Initialize()
		{
		}

        public override void Evaluate()
        {
            var agent = currentAgent;
            if(agent!=null&&agent.environment!=null)
            {
                agent.environment.RemoveAgent(agent);
                agent.removed.Bind(AgentRemovedHandler);
                evaluateMethod = FSMEvaluationEnum.WAIT_FOR_AGENT;
            }
        }

        private void AgentRemovedHandler(Agent agent)
        {
            if(agent.actor!=null&&agent.actor.gameObject!=null) Object.Destroy(agent.actor.gameObject);
			// Unlike the targeted variant, this also pushes the terminate mode through
			// SetEvaluationMethodFor for the removed agent, which here is the running agent
			// itself.
			SetEvaluationMethodFor(agent, evaluateMethod = FSMEvaluationEnum.TERMINATE);
        }
        #region implemented abstract members of AbstractFSMAction

        public override AbstractFSMAction Clone()
        {
            return new SuicideAgentFSMAction();
        }
        #endregion
    }
}
