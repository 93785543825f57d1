/*
 * Makes the static move follow a target that keeps moving. Start records the destination and the
 * squared re-plan threshold for each agent. Each Step then re-reads the destination and, once it
 * has drifted past that threshold, sends a new path request or direct move. Completion still comes
 * from the per-agent flag that the inherited destination-reached handler sets.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using UnityEngine;

namespace Fentanor.AI.BT.Action.Locomotion
{
    public class MoveDynamicActionNode : MoveStaticActionNode
    {
        /// <summary>
        /// Holds the squared delta per agent id so Step can compare it against sqrMagnitude without
        /// a square root. For example, a delta parameter of 2 m is stored as 4.
        /// </summary>
        private Dictionary<uint, float> _agentIdToSqrDelta = new Dictionary<uint, float>();
        private Dictionary<uint, Vector3> _lastPosition = new Dictionary<uint, Vector3>();

        #region Implementation of AbstractBehaviourNode

        /*
         * Parameters:
         *  - Destination
         *  - Delta in meter -> to update destination if it's changed
         *  
         * Outputs:
         *   - nothing
         */
        
        public override AbstractBehaviourNode Clone()
        {
            return new MoveDynamicActionNode();
        }
        #endregion

        #region Implementation of ActionBehaviourNode

        public override void Start()
        {
            base.Start();
            // Runs after base.Start, which fills the module dictionaries that Step reads.
            _lastPosition[currentAgent.id] = GetDestination();
            _agentIdToSqrDelta[currentAgent.id] = Mathf.Pow(AccessData<float>(GetParametersSymbol(1)), 2);
        }

        public override void Step()
        {
            Vector3 destination = GetDestination();
            // Re-plans only when the target has moved more than the delta since the last move was
            // sent. With a delta of 2 (stored as 4), a shift of 1.5 m (2.25) keeps the current
            // path, while a shift of 3 m (9) re-plans.
            if ((destination - _lastPosition[currentAgent.id]).sqrMagnitude > _agentIdToSqrDelta[currentAgent.id])
            {
                if (_agentIdToNavigation[currentAgent.id] != null && _agentIdToNavigation[currentAgent.id].navigationSupport != null) _agentIdToNavigation[currentAgent.id].FindPathTo(destination, true);
                else
                {
                    _agentIdToLocomotion[currentAgent.id].Restore();
                    _agentIdToLocomotion[currentAgent.id].MoveTo(destination);
                }
                // The baseline moves only when a new move is sent, so small drifts keep adding up
                // until together they pass the threshold.
                _lastPosition[currentAgent.id] = destination;
            }
        }

        public override bool Complete()
        {
            return _agentToDestination[currentAgent.id];
        }

        public override void Interrupt()
        {
            base.Interrupt();
        }

        #endregion
    }
}
