/*
 * Makes an agent wander by picking a new random target each time it reaches a destination.
 * Initialize caches the agent's navigation and locomotion modules and a critical distance, then
 * subscribes to the locomotion module's destination-reached event. Evaluate issues only the first
 * move and stops; every later move comes from that event's handler. Without a navigation module
 * the agent heads for a random point in a square around itself. With one, it walks the navmesh
 * graph and avoids stepping straight back to the node it just left. Terminate and Interupt unbind
 * the handler.
 */
using System;
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.Collection;
using Fentanor.Type;
using Fentanor.Type.Shape;
using UnityEngine;

namespace Fentanor.AI.FSM.Action.Locomotion
{
    public class ExploreFSMAction : AbstractFSMAction
    {
        /// <summary>
        /// The node the agent left on its last graph step, used to avoid going straight back;
        /// Initialize resets it to null each time.
        /// </summary>
        private Dictionary<uint, GraphNode<Polygon>> _agentIdToLastNode = new Dictionary<uint, GraphNode<Polygon>>();
        private Dictionary<uint, NavigationModule> _agentIdToNavigationModule = new Dictionary<uint, NavigationModule>();
        private Dictionary<uint, LocomotionModule> _agentIdToLocomotionModule = new Dictionary<uint, LocomotionModule>();        
        private Dictionary<uint, float> _agentIdToCriticalDistance = new Dictionary<uint, float>();        

        #region implemented abstract members of AbstractFSMAction
        public override AbstractFSMAction Clone()
        {
            return new ExploreFSMAction();
        }

        public override void Initialize()
		{
			if(!_agentIdToLocomotionModule.ContainsKey(currentAgent.id))
			{
                _agentIdToNavigationModule[currentAgent.id] = currentAgent.GetModule<NavigationModule>();
                _agentIdToLocomotionModule[currentAgent.id] = currentAgent.GetModule<LocomotionModule>();
                // The critical distance is read only on an agent's first Initialize, so later
                // changes to the parameter do not reach an agent already cached.
                _agentIdToCriticalDistance[currentAgent.id] = AccessData<float>(GetParametersSymbol(0));
			}

            _agentIdToLastNode[currentAgent.id] = null;
            // Bound on every Initialize and matched by the Unbind in Terminate and Interupt.
            _agentIdToLocomotionModule[currentAgent.id].destinationReached.Bind(NavigationDestinationReachedHandler);
		}

        public override void Evaluate()
        {     
            FindNewPosition(currentAgent);
            // Evaluation stops after the first target is chosen; the still-bound
            // destination-reached handler keeps the agent moving.
            StopEvaluation();
        }

        public void NavigationDestinationReachedHandler(LocomotionModule locomotion)
        {
            FindNewPosition(locomotion.owner);
        }

        public void FindNewPosition(Agent agent)
        {
            var navigationModule = _agentIdToNavigationModule[agent.id];
            var locomotionModule = _agentIdToLocomotionModule[agent.id];
            float criticalDistance = _agentIdToCriticalDistance[agent.id];

            locomotionModule.Restore();

            if(navigationModule==null)
            {
                 // Each horizontal offset is drawn from Range(-d, d) and height is unchanged; with
                 // a critical distance of 5, a target could be the actor position plus (3.2, 0,
                 // -4.7).
                 _agentIdToLocomotionModule[agent.id].MoveTo(agent.actor.position+new Vector3(UnityEngine.Random.Range(-criticalDistance,criticalDistance), 0f, UnityEngine.Random.Range(-criticalDistance,criticalDistance)));
            }
            else
            {
                // random walk processment. If the node is a corner (one noad around), returns back to the passed.
                GraphNode<Polygon> current = navigationModule.currentNavArea;
                // When the module has no current area, the graph node nearest the actor's position
                // is used instead.
                if(current==null) current = navigationModule.navmesh.graph.GetNearestNodeFrom(agent.actor.position);

                GraphNode<Polygon> next = null;

                // At a dead end with one edge, the agent goes to its only neighbour even if it
                // just came from there, and the last node is not updated.
                if(current.Edges.Count==1) _agentIdToNavigationModule[agent.id].FindPathTo(current.Edges[0].endNode.content.GetRandomPositionInsidePolygon(), true);
                else if(current.Edges.Count>1)
                {
                    // Draws random edges again until the neighbour is non-null and is not the node
                    // just left; with neighbours A, B, C and last node B, draws of B are rejected
                    // until A or C comes up.
                    do{
                        next = current.Edges[UnityEngine.Random.Range(0,current.Edges.Count)].endNode;
                    }while(next==null||next==_agentIdToLastNode[agent.id]);

                    // The current node is recorded as last, so the next step taken from the chosen
                    // neighbour avoids coming straight back here.
                    _agentIdToLastNode[agent.id] = current;
                    _agentIdToNavigationModule[agent.id].FindPathTo(next.content.GetRandomPositionInsidePolygon(), true);
                }
                else
                {
                    // A node with no edges keeps the agent inside its own polygon, at a random
                    // point.
                    _agentIdToNavigationModule[agent.id].FindPathTo(current.content.GetRandomPositionInsidePolygon(), true);
                }
            }
        }

        public override void Terminate()
        {
            // Unbinding uses currentAgent, so it detaches the handler from the module of the agent
            // the action is running for now.
            _agentIdToLocomotionModule[currentAgent.id].destinationReached.Unbind(NavigationDestinationReachedHandler);
        }

        public override void Interupt()
        {
            _agentIdToLocomotionModule[currentAgent.id].destinationReached.Unbind(NavigationDestinationReachedHandler);
        }
        #endregion
    }

}
