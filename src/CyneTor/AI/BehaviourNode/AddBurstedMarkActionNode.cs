/*
 * Sets the MARKED flag to true on the blackboard of the agent held in parameter 0 when the node
 * completes. It sets the flag back to false if the tree interrupts or terminates the node. Start
 * binds to the tree's interruption and termination, so those two handlers run. Step does nothing,
 * and Complete always returns true.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.Helper;
using UnityEngine;

namespace CyneTor.AI.BehaviourNode
{
    public class AddBurstedMarkActionNode : ActionBehaviourNode
    {
        //-----------------------------------------------------------------------

        public AddBurstedMarkActionNode() {}

        //-----------------------------------------------------------------------

        public override AbstractBehaviourNode Clone()
        {
            return new AddBurstedMarkActionNode();
        }

        //-----------------------------------------------------------------------

        public override void Start()
        {
            // These bindings are what let Interrupt and Terminate clear the mark. Without them, a
            // node stopped by the tree could leave the agent marked.
            BindTreeInteruption();
            BindTreeTerminate();
        }

        //-----------------------------------------------------------------------

        public override void Step()
        {
        }

        //-----------------------------------------------------------------------

        public override bool Complete()
        {
            // The mark goes on the agent in parameter 0, not on currentAgent, so any agent the
            // tree passes in can be marked.
            AccessData<Agent>(GetParametersSymbol(0)).GetModule<BlackboardModule>().data.Set(BlackboardHelper.MARKED, true);
            return true;
        }

        //-----------------------------------------------------------------------

        public override void Interrupt()
        {
            AccessData<Agent>(GetParametersSymbol(0)).GetModule<BlackboardModule>().data.Set(BlackboardHelper.MARKED, false);
        }

        //-----------------------------------------------------------------------

        public override void Terminate()
        {
            AccessData<Agent>(GetParametersSymbol(0)).GetModule<BlackboardModule>().data.Set(BlackboardHelper.MARKED, false);
        }
    }
}
