/*
 * Makes the running agent wait until a given status ends on it. Start reads the status from
 * parameter symbol 0 and gets the agent's StatusModule through a per-id cache. It records the
 * awaited status, marks the agent incomplete and binds StatusEnded to the module's statusEnded
 * event. Complete returns the flag, which StatusEnded sets when the matching status ends. All
 * three dictionaries are keyed by agent id, so one node instance can track several agents.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.AiModule;
using System;
using System.Collections.Generic;

namespace CyneTor.AI.BehaviourNode
{
    public class WaitEndStatusActionNode : ActionBehaviourNode
    {
        Dictionary<uint, bool> _agentIdToActionComplete;
        Dictionary<uint, StatusModule> _agentIdToStatusModule;
        Dictionary<uint, CyneTor.Enum.StatusEnum> _agentIdToWaitingStatus;

        public WaitEndStatusActionNode() : base() 
        {
            _agentIdToActionComplete = new Dictionary<uint, bool>();
            _agentIdToStatusModule = new Dictionary<uint, StatusModule>();
            _agentIdToWaitingStatus = new Dictionary<uint, Enum.StatusEnum>();
        }

        public override AbstractBehaviourNode Clone()
        {
            return new WaitEndStatusActionNode();
        }

        public override void Start()
        {
            CyneTor.Enum.StatusEnum status = (AccessData<AbstractEnumSymbol>(GetParametersSymbol(0)) as CyneTor.SymbolEnum.StatusSymbolEnum).CurrentEnum;
            StatusModule statusModule = GetModuleFromAgent(currentAgent, _agentIdToStatusModule);
            // Binding happens only when HasCallback reports StatusEnded is not yet bound. A
            // repeated Start while still waiting therefore keeps the earlier awaited status and
            // flag.
            if (!statusModule.statusEnded.HasCallback(StatusEnded))
            {
                _agentIdToActionComplete[currentAgent.id] = false;
                _agentIdToWaitingStatus[currentAgent.id] = status;
                statusModule.statusEnded.Bind(StatusEnded);
            }
        }

        public override void Step()
        {
        }

        public override bool Complete()
        {
            // Reading the flag before Start has run for this agent throws a KeyNotFoundException.
            return _agentIdToActionComplete[currentAgent.id];
        }

        void StatusEnded(StatusModule statusModule, CyneTor.Enum.StatusEnum status)
        {
            // When another status ends, the handler stays bound and the flag stays false. Only the
            // awaited status unbinds it, which lets a later Start bind again.
            if (status == _agentIdToWaitingStatus[statusModule.owner.id])
            {
                statusModule.statusEnded.Unbind(StatusEnded);
                _agentIdToActionComplete[statusModule.owner.id] = true;
            }
        }

        /// <summary>
        /// Caches the module per agent id, null included, so GetModule runs once per agent.
        /// </summary>
        T GetModuleFromAgent<T>(Agent target, Dictionary<uint, T> dictionary) where T : AbstractModule
        {
            if (!dictionary.ContainsKey(target.id))
            {
                dictionary[target.id] = target.GetModule<T>();
            }
            return dictionary[target.id];
        }
    }
}
