/*
 * Finds the nearest cover smart object for the current agent that is either free or already held
 * by that agent, and that keeps every opponent with a HealthModule inside a view cone around its
 * forward axis. It then claims that cover and publishes it. Start caches the "Cover" layer list
 * and sets up per-agent state. Step runs the search and writes output symbol 0, and Complete calls
 * Fail() when nothing was found. Start must run before Step, because Step reads both the cover
 * list and the agent's dot-threshold entry.
 */
using System.Collections.Generic;
using CyneTor.AiModule;
using CyneTor.Helper;
using UnityEngine;

namespace CyneTor.AI.BehaviourNode
{
    using Fentanor.AI.Core.Msa;
    using Fentanor.AI.Core.Msa.Module;

    public class SearchNearestCoverActionNode : Fentanor.AI.Core.Msa.Module.ActionBehaviourNode
    {
        /// <summary>
        /// Overwritten by every Start, so it holds the list fetched for whichever agent started
        /// this node last.
        /// </summary>
        private List<SmartObject> _covers;
        /// <summary>
        /// Per-agent success flag keyed by agent id, so agents sharing this node instance keep
        /// separate results; Start resets it to false and Step sets it to true.
        /// </summary>
        private Dictionary<uint, bool> _agentIdToFoundCover = new Dictionary<uint, bool>();
        /// <summary>
        /// Per-agent dot-product threshold keyed by agent id, written in Start and read for every
        /// opponent in Step.
        /// </summary>
        private Dictionary<uint, float> _agentIdToCoverDot = new Dictionary<uint, float>();

        public SearchNearestCoverActionNode()
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new SearchNearestCoverActionNode();
        }

        public override void Start()
        {
            _covers = currentAgent.environment.GetSmartObjectsByLayer("Cover");
            _agentIdToFoundCover[currentAgent.id] = false;
            // Parameter 0 is the full cone angle in degrees, halved before the cosine is taken:
            // 120 gives cos(60°) = 0.5, so an opponent passes only when its direction dotted with
            // the cover's forward is above 0.5.
            _agentIdToCoverDot[currentAgent.id] = Mathf.Cos(Mathf.Deg2Rad * AccessData<float>(GetParametersSymbol(0)) / 2.0f);
        }

        public override void Step()
        {
            SmartObject coverTarget = null;

            List<Agent> opponents = currentAgent.team.GetOpponents();

            for (int i = 0, count = _covers.Count; i < count; ++i)
            {
                SmartObject cover = _covers[i];

                // A cover is a candidate only when nobody is hidden in it, or when the current
                // agent is the one hidden there, so an agent repeating the search can keep its own
                // cover.
                bool noAgentHidden = cover.data.Get<Agent>(CoverHelper.DATA_KEY_HIDDEN_AGENT, null) == null;

                bool isHiddenCurrentAgent = cover.data.Get<Agent>(CoverHelper.DATA_KEY_HIDDEN_AGENT, null) == currentAgent;

                if (noAgentHidden || isHiddenCurrentAgent)
                {
                    // Stays true unless some checked opponent falls on or outside the cone; with
                    // no opponents at all, every candidate passes.
                    bool isInRest = true;

                    for (int j = 0, countj = opponents.Count; j < countj; ++j)
                    {
                        Agent opponent = opponents[j];
                        Vector3 opponentDirection = opponent.actor.transform.position - cover.actor.transform.position;
                        opponentDirection = opponentDirection.normalized;

                        // Opponents without a HealthModule take no part in the cone test.
                        if (opponent.GetModule<HealthModule>() == null)
                        {
                            continue;
                        }

                        // Equality counts as outside, so an opponent exactly on the cone edge
                        // rejects the cover.
                        if (Vector3.Dot(cover.actor.transform.forward.normalized, opponentDirection) <=
                            _agentIdToCoverDot[currentAgent.id])
                        {
                            isInRest = false;
                        }
                    }

                    if (isInRest)
                    {
                        // Keeps the candidate closest to the agent; on a tie the earlier cover in
                        // list order wins.
                        if (coverTarget == null ||
                            Vector3.Distance(currentAgent.actor.position, coverTarget.position) >
                             Vector3.Distance(currentAgent.actor.position, cover.position))
                        {
                            coverTarget = cover; 
                        }
                    }
                }
            }

            if (coverTarget != null)
            {
                // Marking the cover as hidden-by the current agent makes other agents' searches
                // skip it.
                coverTarget.data.Set<Agent>(CoverHelper.DATA_KEY_HIDDEN_AGENT, currentAgent);
                _agentIdToFoundCover[currentAgent.id] = true;
            }
            // Written on every Step, and null when no cover qualified.
            UpdateData<SmartObject>(GetOutputSymbol(0), coverTarget);
        }

        public override bool Complete()
        {
            // Complete returns true in both cases, so only the Fail() call tells a failed search
            // apart.
            if (!_agentIdToFoundCover[currentAgent.id])
                Fail();

            return true;
        }
    }
}
