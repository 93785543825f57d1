/*
 * Holds a behaviour until one type of ability effect has ended a given number of times on each
 * targeted agent. Start builds a list with one counter per target for the running agent and binds
 * to each target module's fxEnded event. OnFxEnded advances the counters belonging to the module's
 * owner. Complete succeeds once every counter of the running agent has reached its total, then
 * drops that agent's list. State is keyed by the running agent's id, but the effect type is one
 * field set by the latest Start.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.AI.BehaviourNode;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.SymbolEnum;
using UnityEngine;

namespace CyneTor.AiScripts.BehaviourNode
{
    public class WaitFxEndActionNode : AbstractGenericActionNode<AbilityFxModule>
    {
        /// <summary>
        /// The EndedFxCount struct.
        /// </summary>
        private struct EndedFxCount {
            /// <summary>
            /// Id of the targeted agent whose endings are counted; current rises toward total and
            /// never past it.
            /// </summary>
            public uint agentId;
            public int current;
            public int total;
        }

        /// <summary>
        /// The fx type.
        /// </summary>
        private FxEnum _fxType;

        /// <summary>
        /// The agent identifier to ended fx count.
        /// </summary>
        private Dictionary<uint, List<EndedFxCount>> _agentIdToEndedFxCount = new Dictionary<uint, List<EndedFxCount>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="WaitFxEndActionNode"/> class.
        /// </summary>
        public WaitFxEndActionNode() : base()
        {
        }

        /// <summary>
        /// Clone this instance.
        /// </summary>
        /// <returns></returns>
        public override AbstractBehaviourNode Clone()
        {
            return new WaitFxEndActionNode();
        }

        /// <summary>
        /// Starts and initializes the logic.
        /// </summary>
        public override void Start()
        {
            _fxType = (AccessData<AbstractEnumSymbol>(GetParametersSymbol(0)) as FxSymbolEnum).CurrentEnum;

            // Parameter 2, when present, sets how many endings each target must report; without
            // it, one ending is enough.
            int totalCount = ParametersExist(2) ? AccessData<int>(GetParametersSymbol(2)) : 1;
            List<EndedFxCount> endedFxCounts = null;

            // A running agent that starts the node again reuses and clears its earlier list,
            // discarding the counts from its previous run.
            if (!_agentIdToEndedFxCount.ContainsKey(_currentAgent.id)) {
                endedFxCounts = new List<EndedFxCount>();
            } else {
                endedFxCounts = _agentIdToEndedFxCount[_currentAgent.id];
                endedFxCounts.Clear();
            }

            if (HasData<Agent>(GetParametersSymbol(1)))
            {
                Agent targetedAgent = AccessData<Agent>(GetParametersSymbol(1));

                ListenToFxEnded(targetedAgent, ref endedFxCounts, totalCount);
            }
            else
            {
                AgentSet targetedAgentSet = AccessData<AgentSet>(GetParametersSymbol(1));
                int count = targetedAgentSet.Count;

                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        ListenToFxEnded(targetedAgentSet[i], ref endedFxCounts, totalCount);
                    }
                }
            }

            _agentIdToEndedFxCount[_currentAgent.id] = endedFxCounts;
        }

        /// <summary>
        /// Listens to fx ended.
        /// </summary>
        /// <param name="targetedAgent">The targeted agent.</param>
        /// <param name="endedFxCounts">The ended fx counts.</param>
        /// <param name="totalCount">The total count.</param>
        private void ListenToFxEnded(Agent targetedAgent, ref List<EndedFxCount> endedFxCounts, int totalCount)
        {
            AbilityFxModule module;
            EndedFxCount endedFxCount = new WaitFxEndActionNode.EndedFxCount { agentId = targetedAgent.id, current = 0, total = totalCount };

            GetModuleFromAgent(targetedAgent, out module);
            // A target whose effect is not running starts out complete, since no end event will
            // come for it; with totalCount 3 its counter is set straight to 3 of 3.
            if (!module.IsInGameFxBehaviourRunning(_fxType))
            {
                endedFxCount.current = endedFxCount.total;
            } else if (!module.fxEnded.HasCallback(OnFxEnded)) {
                module.fxEnded.Bind(OnFxEnded);
            }
            endedFxCounts.Add(endedFxCount);
        }

        /// <summary>
        /// Called when the module ended fx.
        /// </summary>
        /// <param name="fxModule">The fx module.</param>
        /// <param name="fxType">Type of the fx.</param>
        private void OnFxEnded(AbilityFxModule fxModule, FxEnum fxType)
        {
            if (fxType == _fxType)
            {
                bool foundEvent = false;
                bool pending = false;

                foreach (KeyValuePair<uint, List<EndedFxCount>> endedFxCountsForCurrentAgent in _agentIdToEndedFxCount)
                {
                    List<EndedFxCount> endedFxCounts = endedFxCountsForCurrentAgent.Value;
                    int count = endedFxCounts.Count;

                    for (int i = 0; i < count; i++)
                    {
                        // EndedFxCount is a struct, so tmp is a copy and the increment only takes
                        // effect through the write-back below.
                        EndedFxCount tmp = endedFxCounts[i];

                        // Every running agent's list is searched, so one ending advances the
                        // matching counter of each agent waiting on that target.
                        if (tmp.agentId == fxModule.owner.id && tmp.current < tmp.total)
                        {
                            tmp.current++;
                            endedFxCounts[i] = tmp;
                            foundEvent = true;
                            if (tmp.current < tmp.total) {
                                pending = true;
                            }
                        }
                    }
                }

                // The handler unbinds only when this ending advanced some counter and left none of
                // them short of its total. With a total of 2, the first ending moves 0 to 1 and
                // keeps the binding; the second moves 1 to 2 and unbinds.
                if (foundEvent && !pending) {
                    fxModule.fxEnded.Unbind(OnFxEnded);
                }
            }
        }

        /// <summary>
        /// Updates the logic as long as Complete returns false.
        /// </summary>
        public override void Step()
        {
        }

        /// <summary>
        /// Updates the logic after the Step function has been called.
        /// </summary>
        public override bool Complete()
        {
            // The indexer needs Start to have run for this agent. An empty target set leaves an
            // empty list, so Complete returns true at once.
            List<EndedFxCount> endedFxCounts = _agentIdToEndedFxCount[_currentAgent.id];
            int count = endedFxCounts.Count;

            for (int i = 0; i < count; i++)
            {
                if (endedFxCounts[i].current != endedFxCounts[i].total)
                {
                    return false;
                }
            }

            _agentIdToEndedFxCount.Remove(_currentAgent.id);
            return true;
        }
    }
}
