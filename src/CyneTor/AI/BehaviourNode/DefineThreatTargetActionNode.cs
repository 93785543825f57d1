/*
 * Writes, on each Step, the current agent's highest-threat agent to output 0. The agent comes from
 * the agent's ThreatModule, and the output is null when the agent has no ThreatModule. Start looks
 * up the module and caches it by agent id. Complete always returns true.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using System.Collections.Generic;

namespace CyneTor.AI.BehaviourNode
{
    public class DefineThreatTargetActionNode : ActionBehaviourNode
    {
        private Dictionary<uint, ThreatModule> _agentIdToThreatModule = new Dictionary<uint, ThreatModule>();

        //-----------------------------------------------------------------------

        public DefineThreatTargetActionNode() {}

        //-----------------------------------------------------------------------

        public override AbstractBehaviourNode Clone()
        {
            return new DefineThreatTargetActionNode();
        }

        //-----------------------------------------------------------------------

        public override void Start()
        {
            // The lookup runs once per agent id. An agent without a ThreatModule gets no entry, so
            // it is looked up again on each Start.
            if (!_agentIdToThreatModule.ContainsKey(currentAgent.id))
            {
                ThreatModule threatModule = currentAgent.GetModule<ThreatModule>();
                if (threatModule != null)
                {
                    _agentIdToThreatModule.Add(_currentAgent.id, threatModule);
                }
            }
        }

        //-----------------------------------------------------------------------

        public override void Step()
        {
            // This is read every Step, so the output follows changes in the module's highest
            // threat while the node runs.
            Agent target = _agentIdToThreatModule.ContainsKey(currentAgent.id) ? 
                _agentIdToThreatModule[_currentAgent.id].highestThreatAgent : null;

            UpdateData(GetOutputSymbol(0), target);
        }

        //-----------------------------------------------------------------------

        public override bool Complete()
        {
            return true;
        }
    }
}
