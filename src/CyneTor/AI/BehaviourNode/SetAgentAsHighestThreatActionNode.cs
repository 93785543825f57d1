/*
 * Makes the current agent's ThreatModule treat the agent in parameter 0 as its highest threat when
 * the node completes. When the tree interrupts or terminates the node, that choice is cleared by
 * passing null. Start binds both events, which is what makes the reset run. ApplyAction is
 * virtual, so a subclass can change what is applied.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.Type;
using CyneTor.AiModule;
using System.Collections.Generic;

namespace CyneTor.AI.BehaviourNode
{
    public class SetAgentAsHighestThreatActionNode : AbstractGenericActionNode<ThreatModule>
    {
        protected Dictionary<uint, ThreatModule> _agentIdToThreatModule = new Dictionary<uint, ThreatModule>();

        //-----------------------------------------------------------------------

        public SetAgentAsHighestThreatActionNode() {}

        //-----------------------------------------------------------------------

        public override AbstractBehaviourNode Clone()
        {
            return new SetAgentAsHighestThreatActionNode();
        }

        //-----------------------------------------------------------------------

        public override void Start()
        {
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
            Agent agent = AccessData<Agent>(GetParametersSymbol(0));

            ThreatModule threatModule = null;
            // The module belongs to the current agent, not to the agent in parameter 0.
            GetModuleFromAgent(currentAgent, out threatModule);

            ApplyAction(threatModule, agent);
            return true;
        }

        protected virtual void ApplyAction(ThreatModule threatModule, Agent agent)
        {
            threatModule.SetAgentAsHighestThreat(agent);
        }

        //-----------------------------------------------------------------------

        public override void Interrupt()
        {
            SetTargetThreatToNormal();
        }

        //-----------------------------------------------------------------------

        public override void Terminate()
        {
            SetTargetThreatToNormal();
        }

        /// <summary>
        /// Passing null ends the forced highest threat. Both Interrupt and Terminate call this
        /// method.
        /// </summary>
        public void SetTargetThreatToNormal()
        {
            ThreatModule threatModule = null;
            GetModuleFromAgent(currentAgent, out threatModule);

            threatModule.SetAgentAsHighestThreat(null);
        }
    }
}
