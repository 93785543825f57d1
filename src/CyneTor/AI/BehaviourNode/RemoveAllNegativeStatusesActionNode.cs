/*
 * Strips statuses from the agent or agents given in parameter 0 and completes at once. An AgentSet
 * is tried first, and a single Agent otherwise. For each agent, every StatusEnum value except
 * INVINCIBLE and STEALTH is passed to the status module's RemoveStatus.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AI.BehaviourNode;
using CyneTor.AiModule;
using CyneTor.Enum;
using System;


namespace CyneTor.AI.BehaviourNode {
    public class RemoveAllNegativeStatusesActionNode : AbstractGenericActionNode<StatusModule> {
        public RemoveAllNegativeStatusesActionNode() : base() { }

        public override AbstractBehaviourNode Clone() { return new RemoveAllNegativeStatusesActionNode(); }

        public override void Step() { }

        public override void Start() { }

        public override bool Complete() {
            AgentSet agents = null;
            Agent agent =  null;
            if (HasData<AgentSet>(GetParametersSymbol(0))) {
                agents = AccessData<AgentSet>(GetParametersSymbol(0));
                for (int i = 0, count = agents.Count; i < count; i++) {
                    RemoveNegativeStatuses(agents[i]);
                }
            }
            else{
                agent = AccessData<Agent>(GetParametersSymbol(0));
                RemoveNegativeStatuses(agent);                
            }

            return true;
        }

        private void RemoveNegativeStatuses(Agent agent) {
            StatusModule statusModule = null;
            GetModuleFromAgent(agent, out statusModule);
            // Enum.GetValues walks every declared status, so any status added to the enum is
            // removed here too unless it joins the skip check below.
            foreach (StatusEnum state in System.Enum.GetValues(typeof(StatusEnum))) {
                if (state == StatusEnum.INVINCIBLE || state == StatusEnum.STEALTH) {
                    continue;
                }
                statusModule.RemoveStatus(state);
            }
        }
    }
}
