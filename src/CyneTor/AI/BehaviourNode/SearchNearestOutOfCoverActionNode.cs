/*
 * Chooses and reserves an out-of-cover smart object for the current agent, weighting closeness to
 * a source position twice as heavily as closeness to the agent. Start binds interruption and
 * termination and records the source position from parameter 0, and Step does nothing. Complete
 * runs the search, writes output symbol 0, claims the winner and returns whether one was found.
 * Interrupt and Terminate release the claim stored for the agent, so Complete must have stored an
 * entry for that agent's id before either runs.
 */
using System.Collections.Generic;
using CyneTor.AiSmartObject;
using CyneTor.Helper;
using UnityEngine;


namespace CyneTor.AI.BehaviourNode
{
    using Fentanor.AI.Core.Msa;
    using Fentanor.AI.Core.Msa.Module;

    public class SearchNearestOutOfCoverActionNode : Fentanor.AI.Core.Msa.Module.ActionBehaviourNode
    {
        /// <summary>
        /// Source position keyed by agent id, filled by GetSourcePosition during Start and read in
        /// Complete.
        /// </summary>
        private Dictionary<uint, Vector3> _agentIdToSourcePosition = new Dictionary<uint, Vector3>();
        /// <summary>
        /// Object claimed by Complete, keyed by agent id and possibly null; ReleasOutOfCover reads
        /// it.
        /// </summary>
        private Dictionary<uint, SmartObject> _agentIdToSmartObject = new Dictionary<uint, SmartObject>();

        public SearchNearestOutOfCoverActionNode()
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new SearchNearestOutOfCoverActionNode();
        }

        public override void Start()
        {
            BindTreeInteruption();
            BindTreeTerminate();
            GetSourcePosition();
        }

        public override void Step()
        {
        }

        public override bool Complete()
        {
            List<SmartObject> outOfCovers = currentAgent.environment.GetSmartObjectsByLayer(OutOfCoverHelper.COVER_KEY);

            SmartObject nearestOutOfCover = null;
            float nearestSqrgmMagnitude = float.MaxValue;

            for (int i = 0, count = outOfCovers.Count; i < count; ++i)
            {
                SmartObject outOfCover = outOfCovers[i];

                OutOfCoverSmartObjectComponent outOfCoverComponent = outOfCover.GetComponent<OutOfCoverSmartObjectComponent>();

                // Skips objects without the out-of-cover component and those for which
                // IsOccupiedByAnotherAgent reports true for the current agent.
                if (outOfCoverComponent != null && !outOfCoverComponent.IsOccupiedByAnotherAgent(currentAgent))
                {
                    // Score = 2 × squared distance to the source + squared distance to the agent.
                    // For example, source 3 away and agent 4 away gives 2×9+16 = 34, which beats
                    // source 1 away and agent 6 away at 2+36 = 38.
                    float sqrgmMagnitude =
                        (_agentIdToSourcePosition[currentAgent.id] - outOfCover.actor.transform.position)
                            .sqrMagnitude * 2.0f;
                    sqrgmMagnitude += (currentAgent.actor.position - outOfCover.actor.transform.position).sqrMagnitude;

                    // Strict less-than keeps the earlier object on a tie; if no object is
                    // eligible, the result stays null.
                    if (sqrgmMagnitude < nearestSqrgmMagnitude)
                    {
                        nearestSqrgmMagnitude = sqrgmMagnitude;
                        nearestOutOfCover = outOfCover;
                    }
                }
            }

            // Stored even when null, so the release path finds an entry and returns early.
            _agentIdToSmartObject[currentAgent.id] = nearestOutOfCover;

            UpdateData(GetOutputSymbol(0), nearestOutOfCover);

            if (nearestOutOfCover != null)
            {
                // Claims the object both through the hidden-agent data key and through component
                // registration; ReleasOutOfCover undoes both.
                nearestOutOfCover.data.Set<Agent>(OutOfCoverHelper.DATA_KEY_HIDDEN_AGENT, currentAgent);
                nearestOutOfCover.GetComponent<OutOfCoverSmartObjectComponent>().RegisterAgent(currentAgent);

                return true;
            }

            return false;
        }

        public override void Interrupt()
        {
            ReleasOutOfCover();
        }

        public override void Terminate()
        {
            ReleasOutOfCover();
        }

        private void ReleasOutOfCover()
        {
            // A null entry means Complete found nothing, so there is nothing to release.
            if (_agentIdToSmartObject[currentAgent.id] == null)
            {
                return;
            }

            _agentIdToSmartObject[currentAgent.id]
                .data.Set<Agent>(OutOfCoverHelper.DATA_KEY_HIDDEN_AGENT, null);
            _agentIdToSmartObject[currentAgent.id]
                .GetComponent<OutOfCoverSmartObjectComponent>().RegisterAgent(null);
        }

        protected void GetSourcePosition()
        {
            // Parameter 0 is tried as an Agent, then as a Vector3, and otherwise read as a
            // SmartObject. A null Agent or SmartObject falls back to the current agent's own
            // position, so the source term then also measures distance from the agent.
            if (HasData<Agent>(GetParametersSymbol(0)))
            {
                Agent agent = AccessData<Agent>(GetParametersSymbol(0));
                _agentIdToSourcePosition[currentAgent.id] =
                    agent == null ? currentAgent.actor.position : agent.actor.position;
            }
            else if (HasData<Vector3>(GetParametersSymbol(0)))
            {
                _agentIdToSourcePosition[currentAgent.id] = AccessData<Vector3>(GetParametersSymbol(0));
            }
            else
            {
                SmartObject so = AccessData<SmartObject>(GetParametersSymbol(0));
                _agentIdToSourcePosition[currentAgent.id] = so == null ? currentAgent.actor.position : so.position;
            }
        }
    }
}
