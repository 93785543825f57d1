/*
 * Shows order-selection feedback on the agent in parameter 0 when Start runs, and hides it again
 * on Interrupt or Terminate, both through that agent's FeedbackModule. Step is empty and Complete
 * returns true at once.
 */
using CyneTor.AiModule;
using CyneTor.AiSmartObject;
using CyneTor.AI.BehaviourNode;
using CyneTor.Helper;
using UnityEngine;

namespace CyneTor.AiScripts.BehaviourNode
{
    using Fentanor.AI.Core.Msa;
    using Fentanor.AI.Core.Msa.Module;

    public class ShowOrderSelectionActionNode : AbstractGenericActionNode<FeedbackModule>
    {
        public ShowOrderSelectionActionNode()
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new ShowOrderSelectionActionNode();
        }

        /// <summary>
        /// Resolved anew from parameter 0 on every access, with no cache, so Start and the hide
        /// path can reach different agents if the symbol changes in between. Returns null when the
        /// agent is null.
        /// </summary>
        public FeedbackModule targetModule
        {
            get
            {
                Agent targetAgent = AccessData<Agent>(GetParametersSymbol(0));
                FeedbackModule targetFeedbackModule = null;

                if (targetAgent != null)
                {
                    GetModuleFromAgent(targetAgent, out targetFeedbackModule);
                }

                return targetFeedbackModule;
            }
        }

        public override void Start()
        {
            FeedbackModule targetFeedbackModule = targetModule;

            if (targetFeedbackModule != null)
            {
                targetFeedbackModule.ShowOrderSelection();
            }
        }

        public override void Step()
        {
        }

        // Always complete / true
        public override bool Complete()
        {
            return true;
        }

        public override void Interrupt()
        {
            HideOrderSelection();
        }

        public override void Terminate()
        {
            HideOrderSelection();
        }

        /// <summary>
        /// Public, so it can also be called outside the node's lifecycle; a null module makes it a
        /// no-op.
        /// </summary>
        public void HideOrderSelection()
        {
            FeedbackModule targetFeedbackModule = targetModule;

            if (targetFeedbackModule != null)
            {
                targetFeedbackModule.HideOrderSelection();
            }
        }
    }
}
