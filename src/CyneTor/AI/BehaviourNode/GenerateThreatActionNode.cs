/*
 * Adds the float in parameter 1 to the base threat that the current agent holds in each target's
 * ThreatModule. Targets are an AgentSet or a single Agent in parameter 0. ModifyThreatToAgent
 * caches each target's ThreatModule by agent id. It calls the virtual ApplyAction only when that
 * module already has an entry for the current agent. RemoveThreatActionNode overrides ApplyAction
 * to subtract instead. Complete always returns true.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.Type;
using System.Collections.Generic;
using CyneTor.AiModule;

namespace CyneTor.AI.BehaviourNode
{
    public class GenerateThreatActionNode : ActionBehaviourNode
    {
        /// <summary>
        /// Protected, so subclasses share it. Whatever GetModule returns is stored, including null
        /// for agents without a ThreatModule, so the lookup is not repeated.
        /// </summary>
        protected Dictionary<uint, ThreatModule> _agentIdToThreatModule = new Dictionary<uint, ThreatModule>();

        //-----------------------------------------------------------------------

        public GenerateThreatActionNode() {}

        //-----------------------------------------------------------------------

        public override AbstractBehaviourNode Clone()
        {
            return new GenerateThreatActionNode();
        }

        //-----------------------------------------------------------------------

        public override void Start()
        {
        }

        //-----------------------------------------------------------------------

        public override void Step()
        {
        }
        //-----------------------------------------------------------------------

        public override bool Complete()
        {
            AgentSet agentSet = null;
            Agent agent = null;
            if (HasData<AgentSet>(GetParametersSymbol(0)))
            {
                agentSet = AccessData<AgentSet>(GetParametersSymbol(0));
            }
            else
            {
                // When parameter 0 holds no AgentSet, it is read as an Agent without any further
                // check.
                agent = AccessData<Agent>(GetParametersSymbol(0));
            }
            float deltaThreat = AccessData<float>(GetParametersSymbol(1));

            if (agentSet != null)
            {
                for (int i = 0; i < agentSet.Count; i++)
                {
                    ModifyThreatToAgent(agentSet[i], deltaThreat);
                }
            }
            else
            {
                ModifyThreatToAgent(agent, deltaThreat);
            }

            return true;
        }

        private void ModifyThreatToAgent(Agent agent, float deltaThreat)
        {
            if (!_agentIdToThreatModule.ContainsKey(agent.id))
            {
                _agentIdToThreatModule[agent.id] = agent.GetModule<ThreatModule>();
            }

            ThreatModule threatModule = _agentIdToThreatModule[agent.id];

            // Threat is only changed, never created. A target with no threat entry for the current
            // agent is left untouched.
            if (threatModule != null && threatModule.threats.ContainsKey(currentAgent.id))
            {
                ApplyAction(threatModule, deltaThreat);
            }
        }

        protected virtual void ApplyAction(ThreatModule threatModule, float deltaThreat)
        {
            // Example: a base threat of 5 with deltaThreat 2 becomes 7. A negative delta lowers
            // the threat.
            threatModule.threats[currentAgent.id].SetBaseThreat(threatModule.threats[currentAgent.id].baseThreat + deltaThreat);
        }
    }
}
