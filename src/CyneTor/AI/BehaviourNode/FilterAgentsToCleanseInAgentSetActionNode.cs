/*
 * Complete collects the agents of parameter symbol 0 that are debuffed according to their
 * StatModule or crowd-controlled according to their StatusModule. It stores them as a new AgentSet
 * on output symbol 0. Modules come from the base GetModuleFromAgent, and a null module counts as
 * not matching.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using System.Collections.Generic;

namespace CyneTor.AI.BehaviourNode
{
    public class FilterAgentsToCleanseInAgentSetActionNode : AbstractGenericActionNode<StatModule, StatusModule>
    {
        public FilterAgentsToCleanseInAgentSetActionNode() : base() 
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new FilterAgentsToCleanseInAgentSetActionNode();
        }

        public override void Start()
        {
        }

        public override void Step()
        {
        }

        public override bool Complete()
        {
            AgentSet agents = AccessData<AgentSet>(GetParametersSymbol(0));
            List<Agent> filtred = new List<Agent>();

            for (int i = 0; i < agents.Count; ++i)
            {
                Agent target = agents[i];
                StatModule statModule;
                GetModuleFromAgent(target, out statModule);

                if (statModule != null && statModule.isDebuffed)
                {
                    filtred.Add(target);
                }
                else
                {
                    StatusModule statusModule;
                    GetModuleFromAgent(target, out statusModule);
                    if (statusModule != null && statusModule.isCrowdControlled)
                    {
                        filtred.Add(target);
                    }
                }
            }
            UpdateData(GetOutputSymbol(0), new AgentSet(filtred));
            return true;
        }
    }
}
