/*
 * Hides the order-selection feedback of the agent in parameter 0, once, when Start runs, through
 * that agent's FeedbackModule. Step, Interrupt and Terminate do nothing, and Complete returns true
 * at once, so nothing is shown again when the node stops.
 */
using System.Collections.Generic;
using CyneTor.AiModule;
using CyneTor.AiSmartObject;
using CyneTor.AI.BehaviourNode;
using CyneTor.Helper;
using UnityEngine;

namespace CyneTor.AiScripts.BehaviourNode
{
    using Fentanor.AI.Core.Msa;
    using Fentanor.AI.Core.Msa.Module;

    public class HideOrderSelectionActionNode : ActionBehaviourNode
    {
        /// <summary>
        /// FeedbackModule cache keyed by agent id; only successful lookups are stored.
        /// </summary>
        private Dictionary<uint, FeedbackModule> _agentIdToFeedbackModule = new Dictionary<uint, FeedbackModule>();

        public HideOrderSelectionActionNode()
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new HideOrderSelectionActionNode();
        }

        public override void Start()
        {
            Agent targetAgent = AccessData<Agent>(GetParametersSymbol(0));

            // A null target agent, or one without a FeedbackModule, turns the call into a no-op.
            if (targetAgent != null)
            {
                FeedbackModule targetFeedbackModule = FindFeedbackModule(targetAgent);

                if (targetFeedbackModule != null)
                {
                    targetFeedbackModule.HideOrderSelection();
                }
            }
        }

        public override void Step()
        {
        }

        private FeedbackModule FindFeedbackModule(Agent agent)
        {
            // A cached module skips GetModule; a miss returns null and is looked up again next
            // time.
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

            return null;
        }

        public override void Interrupt()
        {
        }

        public override void Terminate()
        {
        }

        public override bool Complete()
        {
            return true;
        }
    }
}
