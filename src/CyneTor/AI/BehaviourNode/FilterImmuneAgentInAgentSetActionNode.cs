/*
 * Complete reads an AgentSet from parameter symbol 0 and a status from parameter symbol 1. It
 * keeps the agents whose StatModule passes isValid for that status and stores them as a new
 * AgentSet on output symbol 0. isValid is the extension point: here it keeps agents immune to the
 * status, and a subclass overrides it to invert the test.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.SymbolEnum;
using System.Collections.Generic;

namespace CyneTor.AI.BehaviourNode
{
    public class FilterImmuneAgentInAgentSetActionNode : AbstractGenericActionNode<StatModule>
    {
        public FilterImmuneAgentInAgentSetActionNode() : base() 
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new FilterImmuneAgentInAgentSetActionNode();
        }

        public override void Start()
        {
        }

        public override void Step()
        {
        }

        public override bool Complete()
        {
            AgentSet set = AccessData<AgentSet>(GetParametersSymbol(0));
            List<Agent> filtred = new List<Agent>();
            Fentanor.Collection.Symbol statusSymbol = GetParametersSymbol(1);
            // The symbol is cast with as, so a value that is not a StatusSymbolEnum becomes null,
            // and reading CurrentEnum then throws a NullReferenceException.
            StatusEnum status = (AccessData<Fentanor.AI.Core.Msa.Module.Tag.AbstractEnumSymbol>(statusSymbol) as StatusSymbolEnum).CurrentEnum;
            for (int i = 0; i < set.Count; ++i)
            {
                Agent target = set[i];
                StatModule statModule;
                GetModuleFromAgent(target, out statModule);
                // An agent without a StatModule is excluded whatever isValid would return, so
                // subclasses drop such agents too.
                if (statModule != null)
                {
                    if (isValid(statModule, status))
                    {
                        filtred.Add(set[i]);
                    }
                }
            }
            UpdateData(GetOutputSymbol(0), new AgentSet(filtred));
            return true;
        }

        /// <summary>
        /// Comparing with true gives the same result as returning IsImmuneToStatus directly.
        /// </summary>
        protected virtual bool isValid(StatModule statModule, StatusEnum status)
        {
            bool valid = true;
            return statModule.IsImmuneToStatus(status) == valid;
        }
    }
}
