/*
 * Shows the text from parameter 1, in white, over one agent or over each agent of an AgentSet
 * given in parameter 0, through each agent's FeedbackModule. Start binds interruption and
 * termination and shows the text at once. Step does nothing and Complete returns true immediately.
 * On Interrupt or Terminate, ClearFeedback reads parameter 0 again and sends an empty string to
 * the same kind of target.
 */
using System.Collections.Generic;
using CyneTor.AiModule;
using UnityEngine;

namespace CyneTor.AI.BehaviourNode
{
    using Fentanor.AI.Core.Msa;
    using Fentanor.AI.Core.Msa.Module;
    using Fentanor.AI.Core.Msa.Module.Tag;

    public class ShowTextFeedbackActionNode : Fentanor.AI.Core.Msa.Module.ActionBehaviourNode
    {
        /// <summary>
        /// FeedbackModule cache keyed by agent id; it lives as long as this node instance and is
        /// shared by all its runs.
        /// </summary>
        private Dictionary<uint, FeedbackModule> _agentIdToFeedbackModule = new Dictionary<uint, FeedbackModule>();

        public ShowTextFeedbackActionNode()
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new ShowTextFeedbackActionNode();
        }

        public override void Start()
        {
            BindTreeInteruption();
            BindTreeTerminate();
            AgentSet targetAgentSet = null;
            Agent targetAgent = null;
            string textToDisplay = AccessData<string>(GetParametersSymbol(1));

            // An AgentSet in parameter 0 takes precedence; any other value is read as a single
            // Agent.
            if (HasData<AgentSet>(GetParametersSymbol(0)))
            {
                targetAgentSet = AccessData<AgentSet>(GetParametersSymbol(0));
            }
            else
            {
                targetAgent = AccessData<Agent>(GetParametersSymbol(0));
            }

            if (targetAgentSet != null)
            {
                for (int i = 0, count = targetAgentSet.Count; i < count; ++i)
                {
                    ShowFeedbackToAgent(targetAgentSet[i], textToDisplay);
                }
            }
            else
            {
                ShowFeedbackToAgent(targetAgent, textToDisplay);
            }
        }

        /// <summary>
        /// The colour is fixed to white here, both for the text and for the empty string used to
        /// clear it.
        /// </summary>
        private void ShowFeedbackToAgent(Agent agent, string textToDisplay)
        {
            FeedbackModule agentFeedbackModule = FindFeedbackModule(agent);

            agentFeedbackModule.LaunchText(textToDisplay, Color.white);
        }

        private FeedbackModule FindFeedbackModule(Agent agent)
        {
            // A cache hit returns without calling GetModule.
            if (_agentIdToFeedbackModule.ContainsKey(agent.id))
            {
                return _agentIdToFeedbackModule[agent.id];
            }

            FeedbackModule foundFeedbackModule = agent.GetModule<FeedbackModule>();

            if (foundFeedbackModule != null)
            {
                _agentIdToFeedbackModule[agent.id] = foundFeedbackModule;
                return foundFeedbackModule;
            }

            // Misses are not cached, so an agent without a FeedbackModule is looked up again on
            // every call.
            return null;
        }

        /// <summary>
        /// Targets are read from parameter 0 again at this point rather than remembered from Start,
        /// so the clear reaches whatever the symbol holds now.
        /// </summary>
        private void ClearFeedback()
        {
            if (HasData<AgentSet>(GetParametersSymbol(0)))
            {
                AgentSet agentSet = AccessData<AgentSet>(GetParametersSymbol(0));

                for (int i = 0, count = agentSet.Count; i < count; ++i)
                {
                    ShowFeedbackToAgent(agentSet[i], string.Empty);
                }
            }
            else
            {
                ShowFeedbackToAgent(AccessData<Agent>(GetParametersSymbol(0)), string.Empty);
            }
        }

        public override void Step()
        {
        }

        public override void Interrupt()
        {
            ClearFeedback();
        }

        public override void Terminate()
        {
            ClearFeedback();
        }

        public override bool Complete()
        {
            return true;
        }
    }
}
