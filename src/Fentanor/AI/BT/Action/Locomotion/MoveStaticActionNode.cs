/*
 * Moves the current agent to a destination in parameter 0, which can be an Agent, a Vector3 or a
 * SmartObject. On an agent's first run, Start caches that agent's navigation, body and locomotion
 * modules by agent id. If the agent is already within its body's bounding radius, Start marks
 * arrival at once. Otherwise it subscribes to the locomotion module's destinationReached event and
 * sends a path request or a direct move. DestinationReachedHandler sets the per-agent arrival flag
 * that Complete returns, and Interrupt stops movement and drops the subscription. All state is
 * keyed by agent id, so one instance can serve several agents.
 */
using System;
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Fentanor.AI.BT.Action.Locomotion
{
    public class MoveStaticActionNode : ActionBehaviourNode
    {
        /// <summary>
        /// Per-agent module caches, written together in Start the first time an agent runs this
        /// node. A null navigation entry makes the node fall back to direct locomotion.
        /// </summary>
        protected Dictionary<uint, NavigationModule> _agentIdToNavigation = new Dictionary<uint, NavigationModule>();
        protected Dictionary<uint, LocomotionModule> _agentIdToLocomotion = new Dictionary<uint, LocomotionModule>();
        protected Dictionary<uint, BodyModule> _agentIdToBody = new Dictionary<uint, BodyModule>();
        /// <summary>
        /// Arrival flag per agent id, reset to false at each Start and returned by Complete.
        /// </summary>
        protected Dictionary<uint, bool> _agentToDestination = new Dictionary<uint, bool>();

        #region Implementation of AbstractBehaviourNode

        /*
         * Parameters:
         *  - Destination
         *  
         * Outputs:
         *   - nothing
         */
        
        public override AbstractBehaviourNode Clone()
        {
            return new MoveStaticActionNode();
        }

        #endregion
        #region Implementation of ActionBehaviourNode

        public override void Start()
        {
            BindTreeInteruption(currentAgent);

            // Only the locomotion dictionary is checked because all three caches are filled in the
            // same block.
            if (!_agentIdToLocomotion.ContainsKey(currentAgent.id))
            {
                _agentIdToNavigation[currentAgent.id] = currentAgent.GetModule<NavigationModule>();
                _agentIdToBody[currentAgent.id] = currentAgent.GetModule<BodyModule>();
                _agentIdToLocomotion[currentAgent.id] = currentAgent.GetModule<LocomotionModule>();
            }
            _agentToDestination[currentAgent.id] = false;
            Vector3 destination = GetDestination();
            float sqrDistance = (currentAgent.actor.position - destination).sqrMagnitude;
            // Compares squared values. A bounding radius of 0.5 gives 0.25, so a destination 0.4 m
            // away (0.16) counts as reached without any movement.
            if (sqrDistance < Mathf.Pow(_agentIdToBody[currentAgent.id].body.boundingBoxRadius, 2))
            {
                _agentToDestination[currentAgent.id] = true;
                _agentIdToLocomotion[currentAgent.id].Stop();
            }
            else
            {
                _agentIdToLocomotion[currentAgent.id].Restore();
                // The handler is bound before the move is sent, and it unbinds itself on arrival.
                _agentIdToLocomotion[currentAgent.id].destinationReached.Bind(DestinationReachedHandler);
                // Pathfinding is used only when a navigation module with navigation support
                // exists; otherwise locomotion steers straight at the point.
                if (_agentIdToNavigation[currentAgent.id] != null && _agentIdToNavigation[currentAgent.id].navigationSupport != null) _agentIdToNavigation[currentAgent.id].FindPathTo(destination, true);
                else _agentIdToLocomotion[currentAgent.id].MoveTo(destination);
            }
        }

        /// <summary>
        /// Checks parameter 0 as an Agent first, then as a Vector3, and otherwise reads it as a
        /// SmartObject. A null Agent or SmartObject resolves to the current agent's own position,
        /// which Start treats as reached whenever the bounding radius is above zero.
        /// </summary>
        protected Vector3 GetDestination()
        {
            Vector3 destination = new Vector3();
            if (HasData<Agent>(GetParametersSymbol(0)))
            {
                Agent agent = AccessData<Agent>(GetParametersSymbol(0));
                destination = agent == null ? currentAgent.actor.position : agent.actor.position;
            } else if (HasData<Vector3>(GetParametersSymbol(0))) destination = AccessData<Vector3>(GetParametersSymbol(0));
            else
            {
                SmartObject smartObject = AccessData<SmartObject>(GetParametersSymbol(0));
                destination = smartObject == null ? currentAgent.actor.position : smartObject.position;
            }
            return destination;
        }

        /// <summary>
        /// Uses the locomotion owner's id, so the flag is set for the agent whose module fired,
        /// whichever agent is current at that moment.
        /// </summary>
        protected void DestinationReachedHandler(LocomotionModule locomotion)
        {
            _agentToDestination[locomotion.owner.id] = true;
            locomotion.Stop();
            locomotion.destinationReached.Unbind(DestinationReachedHandler);
        }

        public override void Step()
        {
            // nothing to do
        }

        public override bool Complete()
        {
            return _agentToDestination[currentAgent.id];
        }

        public override void Interrupt()
        {
            if (_agentIdToLocomotion.ContainsKey(currentAgent.id))
            {
                _agentIdToLocomotion[currentAgent.id].Stop();
                // Unbinds only if the handler is still bound, because it removes itself when the
                // destination is reached.
                if (_agentIdToLocomotion[currentAgent.id].destinationReached.HasCallback(DestinationReachedHandler)) _agentIdToLocomotion[currentAgent.id].destinationReached.Unbind(DestinationReachedHandler);
            }
        }

        #endregion
    }
}
