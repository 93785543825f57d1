/*
 * Keeps a live registry of cover and out-of-cover smart objects and answers geometric questions
 * about them. PostInitialization registers the objects already on the two layers and then follows
 * the environment's add and remove events. An object whose component is not attached yet is
 * registered later, when its componentAdded event delivers that component. Dot products, behind
 * tests and squared distances are cached under packed id keys and recomputed once an entry is
 * older than 0.2 seconds of real time, so repeated queries inside that window reuse the results.
 */
using System.Collections.Generic;
using Fentanor.AI.Controller;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.SmartObjectComponent;
using CyneTor.AiSmartObject;
using CyneTor.AI.PostInitController;
using CyneTor.Helper;
using UnityEngine;
using Team = Fentanor.AI.Core.Msa.Team;

namespace CyneTor.AiScripts.PostInitController
{
    public class OptimalCoverFinderPostAgentCreationController
        : PostAgentCreationController
    {
        /// <summary>
        /// Cover forward directions are captured at registration time, so later rotation of a cover
        /// is not reflected.
        /// </summary>
        private Dictionary<uint, Vector3> _coverIdToNormalizedForward = new Dictionary<uint, Vector3>();
        private Dictionary<uint, CoverSmartObjectComponent> _coverIdToCover = new Dictionary<uint, CoverSmartObjectComponent>();
        private List<CoverSmartObjectComponent> _covers = new List<CoverSmartObjectComponent>();
        public List<CoverSmartObjectComponent> covers
        {
            get { return _covers; }
        }
        private Dictionary<uint, OutOfCoverSmartObjectComponent> _outOfCoverIdToOutOfCover = new Dictionary<uint, OutOfCoverSmartObjectComponent>();
        private List<OutOfCoverSmartObjectComponent> _outOfCovers = new List<OutOfCoverSmartObjectComponent>();
        public List<OutOfCoverSmartObjectComponent> outOfCovers
        {
            get { return _outOfCovers; }
        }
        /// <summary>
        /// Each cache below pairs its value with the Time.realtimeSinceStartup at which the value
        /// was computed.
        /// </summary>
        private Dictionary<uint, float> _coverAndAgentKeyToCoverToAgentDot = new Dictionary<uint, float>();
        private Dictionary<uint, float> _coverAndAgentKeyToCoverToAgentDotDate = new Dictionary<uint, float>();
        private Dictionary<ulong, bool> _curentTargetCoverKeyToBehind = new Dictionary<ulong, bool>();
        private Dictionary<ulong, float> _curentTargetCoverKeyToBehindDate = new Dictionary<ulong, float>();
        private Dictionary<uint, float> _coverToAgentKeyToDistance = new Dictionary<uint, float>();
        private Dictionary<uint, float> _coverAndAgentKeyToDistanceDate = new Dictionary<uint, float>();
        /// <summary>
        /// Blue and red teams, fetched once during PostInitialization.
        /// </summary>
        private Dictionary<string, Team> _teamNameToTeam = new Dictionary<string, Team>();
        /// <summary>
        /// Cache lifetime in real-time seconds; an entry is recomputed once it is strictly older
        /// than this.
        /// </summary>
        private float _dataTimeLime = 0.2f;

        public float GetDotBetweenCoverForwardAndCoverToAgent (SmartObject cover, Agent agent)
        {
            // Packs the cover id into the high 16 bits and the agent id into the low 16, so cover
            // 3 and agent 5 give 0x30005. Keys stay distinct only while each id fits in 16 bits.
            uint key = (cover.id << 16 | agent.id);

            if (!_coverAndAgentKeyToCoverToAgentDotDate.ContainsKey(key) ||
                Time.realtimeSinceStartup > _coverAndAgentKeyToCoverToAgentDotDate[key] + _dataTimeLime)
            {
                Vector3 coverToAgent = (agent.actor.transform.position - cover.actor.transform.position).normalized;
                // The result is 1 when the agent is straight ahead along the cover's forward, 0 to
                // the side and -1 behind. The cover must be registered, or the forward lookup
                // throws.
                _coverAndAgentKeyToCoverToAgentDot[key] = Vector3.Dot(_coverIdToNormalizedForward[cover.id], coverToAgent);
                _coverAndAgentKeyToCoverToAgentDotDate[key] = Time.realtimeSinceStartup;
            }

            return _coverAndAgentKeyToCoverToAgentDot[key];
        }

        public bool IsTargetInsideCoverCurrentAgentArea
            (Agent current, Agent target, SmartObject cover)
        {
            // Packs the current, target and cover ids into one 64-bit key, so 1, 2 and 3 give
            // 0x100020003. The target and cover ids must fit in 16 bits to avoid overlapping.
            ulong key = ((ulong)current.id << 32 | (ulong)target.id << 16 | cover.id);

            if (!_curentTargetCoverKeyToBehindDate.ContainsKey(key) ||
                Time.realtimeSinceStartup > _curentTargetCoverKeyToBehindDate[key] + _dataTimeLime)
            {
                Vector3 currentTargetDirection = (current.actor.position - target.actor.position).normalized;

                Vector3 coverTargetDirection = (cover.position - target.actor.position).normalized;

                // Both directions start at the target, so a negative dot means the cover lies on
                // the far side of the target from the current agent. For example, current at
                // (-1,0,0), target at the origin and cover at (1,0,0) give -1, and the result is
                // true.
                float dot = Vector3.Dot(currentTargetDirection, coverTargetDirection);

                _curentTargetCoverKeyToBehind[key] = dot < 0;
                _curentTargetCoverKeyToBehindDate[key] = Time.realtimeSinceStartup;
            }

            return _curentTargetCoverKeyToBehind[key];
        }

        public void SetCloserAgents (SmartObject cover, Agent currentAgent, Agent target,
            ref float minTeamMateDistance, ref float minOpponentDistance)
        {
            string agentTeamName = currentAgent.team.name;
            // BLUE agents face RED and every other team faces BLUE. The agent's own team must be
            // BLUE or RED, the only keys stored, or the dictionary lookup throws.
            string opponentTeamName = agentTeamName == TeamHelper.BLUE ? TeamHelper.RED : TeamHelper.BLUE;

            List<Agent> agents = _teamNameToTeam[agentTeamName].agents;
            List<Agent> opponents = _teamNameToTeam[opponentTeamName].agents;

            int agentsCount = agents.Count;
            int opponentsCount = opponents.Count;

            // Both results are squared distances from GetDistance, and each stays +Infinity when
            // no soldier exists on that side.
            minTeamMateDistance = float.PositiveInfinity;
            minOpponentDistance = float.PositiveInfinity;

            for (int i = 0; i < agentsCount; i++)
            {
                // The current agent is skipped so it never counts as its own nearest teammate.
                if (agents[i].id == currentAgent.id)
                {
                    continue;
                }

                // Only agents whose job is the soldier job count, and opponents are filtered the
                // same way.
                if (string.CompareOrdinal(agents[i].job.name, JobHelper.SOLDIER) == 0)
                {
                    minTeamMateDistance = Mathf.Min(minTeamMateDistance, GetDistance(cover, agents[i]));
                }
            }

            for (int i = 0; i < opponentsCount; i++)
            {
                if (string.CompareOrdinal(opponents[i].job.name, JobHelper.SOLDIER) == 0)
                {
                    minOpponentDistance = Mathf.Min(minOpponentDistance, GetDistance(cover, opponents[i]));
                }
            }
        }

        public float GetDistance (SmartObject cover, Agent agent)
        {
            uint key = (cover.id << 16 | agent.id);

            if (!_coverAndAgentKeyToDistanceDate.ContainsKey(key) ||
                Time.realtimeSinceStartup > _coverAndAgentKeyToDistanceDate[key] + _dataTimeLime)
            {
                // This is a squared distance, so 10 units away is stored as 100; compare it
                // against squared limits.
                float distance = (agent.actor.transform.position - cover.actor.transform.position).sqrMagnitude;
                _coverToAgentKeyToDistance[key] = distance;
                _coverAndAgentKeyToDistanceDate[key] = Time.realtimeSinceStartup;
            }

            return _coverToAgentKeyToDistance[key];
        }

        public override void PostInitialization(Agent agent)
        {
            // Smart objects already on these layers are registered first; later ones arrive
            // through smartObjectAdded.
            List<SmartObject> coverSmartObjects = agent.environment.GetSmartObjectsByLayer(CoverHelper.COVER_KEY);

            for (int i = 0; i < coverSmartObjects.Count; i++)
            {
                RegisterCover(coverSmartObjects[i]);
            }

            List<SmartObject> outOfCoverSmartObjects = agent.environment.GetSmartObjectsByLayer(OutOfCoverHelper.COVER_KEY);

            for (int i = 0; i < outOfCoverSmartObjects.Count; i++)
            {
                RegisterOutOfCover(outOfCoverSmartObjects[i]);
            }

            agent.environment.smartObjectAdded.Bind(SmartObjectAddedHandler);
            agent.environment.smartObjectRemoved.Bind(SmartObjectRemovedHandler);
            // The flag is cleared so this controller is not flagged for removal after
            // initialization, since its handlers stay bound to the environment.
            destroyAfterInitialization = false;

            _teamNameToTeam[TeamHelper.BLUE] = agent.environment.GetTeamByName(TeamHelper.BLUE);
            _teamNameToTeam[TeamHelper.RED] = agent.environment.GetTeamByName(TeamHelper.RED);
        }

        private void SmartObjectAddedHandler(SmartObject smartObject)
        {
            if (string.CompareOrdinal(smartObject.layer, CoverHelper.COVER_KEY) == 0)
            {
                RegisterCover(smartObject);
            }
            else if (string.Compare(smartObject.layer, OutOfCoverHelper.COVER_KEY) == 0)
            {
                RegisterOutOfCover(smartObject);
            }
        }

        private void SmartObjectRemovedHandler(SmartObject smartObject)
        {
            if (string.CompareOrdinal(smartObject.layer, CoverHelper.COVER_KEY) == 0)
            {
                // Assumes the cover finished registration. A cover removed before its component
                // was attached has no map entry, so the indexer throws.
                _covers.Remove(_coverIdToCover[smartObject.id]);
                _coverIdToCover.Remove(smartObject.id);
                _coverIdToNormalizedForward.Remove(smartObject.id);
            }
            else if (string.CompareOrdinal(smartObject.layer, OutOfCoverHelper.COVER_KEY) == 0)
            {
                _outOfCovers.Remove(_outOfCoverIdToOutOfCover[smartObject.id]);
                _outOfCoverIdToOutOfCover.Remove(smartObject.id);
            }
        }

        private void RegisterCover(SmartObject coverSmartObject)
        {
            CoverSmartObjectComponent coverSmartObjectComponent = coverSmartObject.GetComponent<CoverSmartObjectComponent>();

            // Without the component yet, registration waits for componentAdded; the same handler
            // serves both kinds of smart object.
            if (coverSmartObjectComponent == null)
            {
                coverSmartObject.componentAdded.Bind(SmartObjectComponentAddedHandler);
            }
            else
            {
                CoverComponentReady(coverSmartObject, coverSmartObjectComponent);
            }
        }

        private void RegisterOutOfCover(SmartObject outOfCoverSmartObject)
        {
            OutOfCoverSmartObjectComponent outOfCoverSmartObjectComponent = outOfCoverSmartObject.GetComponent<OutOfCoverSmartObjectComponent>();

            if (outOfCoverSmartObjectComponent == null)
            {
                outOfCoverSmartObject.componentAdded.Bind(SmartObjectComponentAddedHandler);
            }
            else
            {
                OutOfCoverComponentReady(outOfCoverSmartObject, outOfCoverSmartObjectComponent);
            }
        }

        private void SmartObjectComponentAddedHandler(SmartObject smartobject, AbstractSmartObjectComponent component)
        {
            // Types must match exactly, so subclasses of either component are not picked up. The
            // handler unbinds itself once the wanted component arrives.
            if (component.GetType() == typeof(OutOfCoverSmartObjectComponent))
            {
                smartobject.componentAdded.Unbind(SmartObjectComponentAddedHandler);
                OutOfCoverComponentReady(smartobject, (OutOfCoverSmartObjectComponent)(object)component);
            }
            else if (component.GetType() == typeof(CoverSmartObjectComponent))
            {
                smartobject.componentAdded.Unbind(SmartObjectComponentAddedHandler);
                CoverComponentReady(smartobject, (CoverSmartObjectComponent)(object)component);
            }
        }

        private void OutOfCoverComponentReady(SmartObject smartobject, OutOfCoverSmartObjectComponent outOfCoverSmartObjectComponent)
        {
            // The indexer assignment replaces an entry with the same id, but the list still gains
            // another element.
            _outOfCoverIdToOutOfCover[smartobject.id] = outOfCoverSmartObjectComponent;
            _outOfCovers.Add(outOfCoverSmartObjectComponent);
        }

        private void CoverComponentReady(SmartObject smartObject, CoverSmartObjectComponent coverSmartObjectComponent)
        {
            _coverIdToCover[smartObject.id] = coverSmartObjectComponent;
            // The forward direction is sampled once here and used by every later dot product for
            // this cover.
            _coverIdToNormalizedForward[smartObject.id] = smartObject.actor.transform.forward;
            _covers.Add(coverSmartObjectComponent);
        }
    }
}
