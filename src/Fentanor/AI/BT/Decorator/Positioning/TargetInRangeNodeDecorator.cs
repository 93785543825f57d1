using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using FentanorCore.AI.Core.Msa.Module.Behaviour.BehaviourDecorator;
using UnityEngine;

namespace Fentanor.AI.BT.Decorator.Positioning
{
    /// <summary>
    /// Decorator Class: TargetInRange
    /// Interrupt the tree when agent target enters in range
    /// </summary>
    public class TargetInRangeNodeDecorator : AbstractBehaviourNodeDecorator
    {
        /// <summary>
        /// List of the range per agent in the environment
        /// </summary>
        private Dictionary<uint, float> _agentIdToSqrRange = new Dictionary<uint, float>();

        /// <summary>
        /// List of targets of the agents in the environment
        /// </summary>
        private Dictionary<uint, Agent> _agentIdToTarget = new Dictionary<uint, Agent>();

        public override AbstractBehaviourNodeDecorator Clone()
        {
            return new TargetInRangeNodeDecorator();
        }

        public override void Initialize()
        {
            // Each Initialize overwrites the target and range stored for this agent.
            _agentIdToTarget[this.currentAgent.id] = base.AccessData<Agent>(GetParametersSymbol(0));

            // Optimization: Prefer to store the squared range so no square root is needed when comparing
            _agentIdToSqrRange[this.currentAgent.id] = Mathf.Pow(base.AccessData<float>(GetParametersSymbol(1)), 2.0f);
        }

        /// <summary>
        /// Range 5 is stored as 25. A target 3 along x and 4 along z gives 9 + 16 = 25, which is
        /// not below 25, so a target exactly at the range counts as out.
        /// </summary>
        public override bool IsInterrupt()
        {
            // A target equal to the current agent counts as in range straight away. A null target
            // never counts as in range.
            if (base.currentAgent == _agentIdToTarget[this.currentAgent.id]) return true;
            else if(_agentIdToTarget[this.currentAgent.id] != null && Vector3.SqrMagnitude(base.currentAgent.actor.position - _agentIdToTarget[this.currentAgent.id].actor.position) < _agentIdToSqrRange[this.currentAgent.id])
            {
                return true;
            }

            return false;
        }
    }
}
