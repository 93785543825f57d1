/*
 * Makes one or more other agents ignore the current agent as a threat. For each agent named by
 * parameter 0, the entry that agent's ThreatModule holds under the current agent's id is flagged
 * as ignored. The work happens in Complete, which always returns true. Interrupt and Terminate run
 * SetBackThreat, which walks the same agents and clears the flag again. ApplyAction is the only
 * virtual step, so subclasses can change what is done to each entry while reusing the traversal.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using UnityEngine;

namespace CyneTor.AI.BehaviourNode
{
    public class SetAsIgnoredThreatActionNode : AbstractGenericActionNode<ThreatModule>
    {
        public SetAsIgnoredThreatActionNode()
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new SetAsIgnoredThreatActionNode();
        }
        
        public override void Start()
        {
            BindTreeInteruption();
            BindTreeTerminate();
        }

        public override void Step()
        {
        }
        
        public override bool Complete()
        {
            AgentSet agentSet = null;
            Agent agent = null;
            // Parameter 0 may hold either an AgentSet or a single Agent; the set is tried first
            // and the single agent is the fallback.
            if (HasData<AgentSet>(GetParametersSymbol(0)))
            {
                agentSet = AccessData<AgentSet>(GetParametersSymbol(0));
            }
            else
            {
                agent = AccessData<Agent>(GetParametersSymbol(0));
            }

            if (agentSet != null)
            {
                for (int i = 0; i < agentSet.Count; i++)
                {
                    ModifyThreatToAgent(agentSet[i]);
                }
            }
            else
            {
                ModifyThreatToAgent(agent);
            }
            return true;
        }

        private void ModifyThreatToAgent(Agent agent)
        {
            GetModuleFromAgent(agent, out ThreatModule threatModule);
            // Agents whose ThreatModule has no entry for the current agent are left untouched.
            if (threatModule.threats.ContainsKey(currentAgent.id))
            {
                ApplyAction(threatModule);
            }
        }

        protected virtual void ApplyAction(ThreatModule threatModule)
        {
            threatModule.threats[currentAgent.id].Ignore(true);
        }

        public override void Interrupt()
        {
            SetBackThreat();
        }

        public override void Terminate()
        {
            SetBackThreat();
        }

        public void SetBackThreat()
        {
            AgentSet agentSet = null;
            Agent agent = null;
            if (HasData<AgentSet>(GetParametersSymbol(0)))
            {
                agentSet = AccessData<AgentSet>(GetParametersSymbol(0));
            }
            else
            {
                agent = AccessData<Agent>(GetParametersSymbol(0));
            }

            if (agentSet != null)
            {
                for (int i = 0; i < agentSet.Count; i++)
                {
                    // Agents whose actor or GameObject is gone are skipped, so undoing after an
                    // agent was destroyed does not reach into its modules.
                    if (agentSet[i]?.actor == null || agentSet[i].actor.gameObject == null)
                    {
                        continue;
                    }
                    GetModuleFromAgent(agentSet[i], out ThreatModule otherThreat);
                    if (otherThreat.threats.ContainsKey(currentAgent.id))
                    {
                        otherThreat.threats[currentAgent.id].Ignore(false);
                    }
                }
            }
            else
            {
                // The same guard for the single-agent case: there is nothing to restore if its
                // actor or GameObject is gone.
                if (agent?.actor == null || agent.actor.gameObject == null)
                {
                    return;
                }
                GetModuleFromAgent(agent, out ThreatModule threat);
                if (threat.threats.ContainsKey(currentAgent.id))
                {
                    threat.threats[currentAgent.id].Ignore(false);
                }
            }
        }
    }
}
