/*
 * Clears the MARKED blackboard flag of the agent in parameter 0 on Complete, setting it back after
 * AddBurstedMarkActionNode. No interruption or termination is bound, so the flag changes only when
 * Complete runs.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.Helper;
using UnityEngine;

namespace CyneTor.AI.BehaviourNode
{
    public class RemoveBurstedMarkActionNode : ActionBehaviourNode
    {
        //-----------------------------------------------------------------------

        public RemoveBurstedMarkActionNode() {}

        //-----------------------------------------------------------------------

        public override AbstractBehaviourNode Clone()
        {
            return new RemoveBurstedMarkActionNode();
        }

        //-----------------------------------------------------------------------

        public override void Start()
        {
            // Nothing
        }

        //-----------------------------------------------------------------------

        public override void Step()
        {
            // Nothing
        }

        //-----------------------------------------------------------------------

        public override bool Complete()
        {
            // Writes false whatever the current value is, so running it on an unmarked agent
            // leaves the agent unmarked.
            AccessData<Agent>(GetParametersSymbol(0)).GetModule<BlackboardModule>().data.Set(BlackboardHelper.MARKED, false);
            return true;
        }
    }
}
