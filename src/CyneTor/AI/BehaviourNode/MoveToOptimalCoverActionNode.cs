/*
 * Picks, each tick, the highest-scoring cover smart object for an agent relative to a target
 * agent, claims it, and moves the agent there by pathfinding or by direct locomotion. One node
 * instance can serve several agents, so every per-agent value lives in dictionaries keyed by agent
 * id and is read through currentAgent. Start must run before Step, Complete or the arrival handler
 * for a given agent: it caches parameters and modules once, binds the destination callback and
 * records whether the target changed. Step scores every cover held by the shared cover-finder
 * controller, and the node completes when the agent's destination flag becomes true.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using CyneTor.AiScripts.PostInitController;
using CyneTor.Helper;
using CyneTor.AiSmartObject;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CyneTor.AI.BehaviourNode
{
    public class MoveToOptimalCoverActionNode : ActionBehaviourNode
    {

        /// <summary>
        /// Positions of the node's input parameters: the angle is a full cone in degrees, and the
        /// four distances are plain lengths that are squared when cached.
        /// </summary>
        private static readonly int TARGET_PARAM_INDEX = 0;
        private static readonly int TARGET_ANGLE_PARAM_INDEX = 1;
        private static readonly int MIN_DISTANCE_ENNEMIES_PARAM_INDEX = 2;
        private static readonly int MIN_DISTANCE_ALLIES_PARAM_INDEX = 3;
        private static readonly int MIN_SELF_DISTANCE_PARAM_INDEX = 4;
        private static readonly int MAX_SELF_DISTANCE_PARAM_INDEX = 5;
        private static readonly int CURRENT_COVER_PRIORITY_PARAM_INDEX = 6;
        private static readonly int MINIMAL_WEAPON_EFFECTIVENESS_PARAM_INDEX = 7;


        /// <summary>
        /// 0.0625, the square of 0.25, because GetDistance results are compared with squared
        /// thresholds throughout this class.
        /// </summary>
        private static readonly float SQR_CLOSE_DISTANCE = 0.25f * 0.25f;

        /// <summary>
        /// Looked up once per node instance and shared by every agent the node serves.
        /// </summary>
        private OptimalCoverFinderPostAgentCreationController _coverFinder = null;

        private readonly string KEY_JOB_COVER_FINDER = "CoverFinder";


        /// <summary>
        /// Target seen at the last Start; Start compares it with the new input to set the
        /// new-target flag.
        /// </summary>
        private Dictionary<uint, Agent> _agentIdToTarget = new Dictionary<uint, Fentanor.AI.Core.Msa.Agent>();
        /// <summary>
        /// True right after the target changes; it makes ScoreCover ignore the
        /// stay-on-current-cover factor until Step clears it.
        /// </summary>
        private Dictionary<uint, bool> _agentIdToNewTarget = new Dictionary<uint, bool>();

        /// <summary>
        /// Holds the cosine of half the cone angle, not the angle itself.
        /// </summary>
        private Dictionary<uint, float> _agentIdToCoverAngle = new Dictionary<uint, float>();
        /// <summary>
        /// This and the next three limits hold squared distances.
        /// </summary>
        private Dictionary<uint, float> _agentIdToMinTeammateDistance = new Dictionary<uint, float>();
        private Dictionary<uint, float> _agentIdToMinOpponentDistance = new Dictionary<uint, float>();
        private Dictionary<uint, float> _agentIdToMinSelfDistance = new Dictionary<uint, float>();
        private Dictionary<uint, float> _agentIdToMaxSelfDistance = new Dictionary<uint, float>();
        /// <summary>
        /// Multiplier on the score of the cover the agent already occupies while the target is
        /// unchanged.
        /// </summary>
        private Dictionary<uint, float> _agentIdToCurrentCoverFactor = new Dictionary<uint, float>();
        private Dictionary<uint, float> _agentIdToMinimalEffectiveness = new Dictionary<uint, float>();

        private Dictionary<uint, WeaponModule> _agentIdToWeapon = new Dictionary<uint, WeaponModule>();
        private Dictionary<uint, LocomotionModule> _agentIdToLocomotion = new Dictionary<uint, LocomotionModule>();
        private Dictionary<uint, NavigationModule> _agentIdToNavigation = new Dictionary<uint, NavigationModule>();
        private Dictionary<uint, SmartObjectModule> _agentIdToSmartObjectModule = new Dictionary<uint, SmartObjectModule>();

        /// <summary>
        /// Completion flag returned by Complete; set by the arrival handler or by Step when the
        /// agent is already close.
        /// </summary>
        private Dictionary<uint, bool> _agentIdToDestination = new Dictionary<uint, bool>();

        /// <summary>
        /// Cover currently claimed by the agent, or null; used to release it when a different cover
        /// wins.
        /// </summary>
        private Dictionary<uint, CoverSmartObjectComponent> _agentIdToCover = new Dictionary<uint, CoverSmartObjectComponent>();


        public override AbstractBehaviourNode Clone()
        {
            // Returns a fresh node whose per-agent dictionaries are empty.
            return new MoveToOptimalCoverActionNode();
        }

        public override void Start()
        {
            // Binding these lets the tree call Interrupt and Terminate for this agent, which stop
            // locomotion and unbind the arrival callback.
            BindTreeInteruption(currentAgent);
            BindTreeTerminate(currentAgent);
            FindCoverFinderSupervisorAgent();
            // Must come before the dictionary reads below; on an agent's first Start it creates
            // every per-agent entry they use.
            CacheNodeParamattersAndModuleForAgent();

            _agentIdToLocomotion[currentAgent.id].Restore();
            // The check stops the handler being bound twice when Start repeats; the handler also
            // unbinds itself after firing.
            if (!_agentIdToLocomotion[currentAgent.id].destinationReached.HasCallback(DestinationReachedHandler))
            {
                _agentIdToLocomotion[currentAgent.id].destinationReached.Bind(DestinationReachedHandler);
            }
            // Reset so a new run cannot complete on the previous run's arrival.
            _agentIdToDestination[currentAgent.id] = false;

            // A cover smart object still in use becomes the current claim; otherwise any stale
            // claim is unregistered so the cover is free for other agents.
            SmartObject activeSO = _agentIdToSmartObjectModule[currentAgent.id].GetCurrentSmartObject(CoverHelper.COVER_KEY);
            if (activeSO != null)
            {
                _agentIdToCover[currentAgent.id] = activeSO.GetComponent<CoverSmartObjectComponent>();
            }
            else
            {
                if (_agentIdToCover.ContainsKey(currentAgent.id) && _agentIdToCover[currentAgent.id] != null)
                {
                    _agentIdToCover[currentAgent.id].RegisterAgent(null);
                }
                _agentIdToCover[currentAgent.id] = null;
            }
            var inputTarget = AccessData<Agent>(GetParametersSymbol(TARGET_PARAM_INDEX));
            // On the first Start the cached target is null, so any non-null input counts as a new
            // target.
            _agentIdToNewTarget[currentAgent.id] = ((_agentIdToTarget[currentAgent.id] != inputTarget) ? true : false);
            _agentIdToTarget[currentAgent.id] = inputTarget;
        }


        public void CacheNodeParamattersAndModuleForAgent()
        {
            // Guarded by the weapon entry alone, so parameters are read only on an agent's first
            // Start and later parameter changes are not picked up.
            if (!_agentIdToWeapon.ContainsKey(currentAgent.id))
            {
                float minDistanceToEnnemies = AccessData<float>(GetParametersSymbol(MIN_DISTANCE_ENNEMIES_PARAM_INDEX));
                // Squaring each limit lets ScoreCover compare it with squared distances without
                // square roots; a 3-unit limit becomes 9.
                minDistanceToEnnemies *= minDistanceToEnnemies;
                float minDistanceToAllies = AccessData<float>(GetParametersSymbol(MIN_DISTANCE_ALLIES_PARAM_INDEX));
                minDistanceToAllies *= minDistanceToAllies;
                float minDistanceToSelf = AccessData<float>(GetParametersSymbol(MIN_SELF_DISTANCE_PARAM_INDEX));
                minDistanceToSelf *= minDistanceToSelf;
                float maxDistanceToSelf = AccessData<float>(GetParametersSymbol(MAX_SELF_DISTANCE_PARAM_INDEX));
                maxDistanceToSelf *= maxDistanceToSelf;

                // Seeds the target entry so Start has a value to compare against.
                _agentIdToTarget[currentAgent.id] = null;
                //Get weaponModule
                _agentIdToWeapon[currentAgent.id] = currentAgent.GetModule<WeaponModule>();
                // Turns the cone into a cosine threshold: a 90 degree input gives cos(45°) ≈
                // 0.707, so ScoreCover rejects any cover whose dot value is below 0.707.
                _agentIdToCoverAngle[currentAgent.id] = Mathf.Cos(Mathf.Deg2Rad * AccessData<float>(GetParametersSymbol(TARGET_ANGLE_PARAM_INDEX)) / 2f);
                _agentIdToCurrentCoverFactor[currentAgent.id] = AccessData<float>(GetParametersSymbol(CURRENT_COVER_PRIORITY_PARAM_INDEX));
                _agentIdToMinimalEffectiveness[currentAgent.id] = AccessData<float>(GetParametersSymbol(MINIMAL_WEAPON_EFFECTIVENESS_PARAM_INDEX));
                _agentIdToMinOpponentDistance[currentAgent.id] = minDistanceToEnnemies;
                _agentIdToMinTeammateDistance[currentAgent.id] = minDistanceToAllies;
                _agentIdToMinSelfDistance[currentAgent.id] = minDistanceToSelf;
                _agentIdToMaxSelfDistance[currentAgent.id] = maxDistanceToSelf;

                //Get Locomotion module
                _agentIdToLocomotion[currentAgent.id] = currentAgent.GetModule<LocomotionModule>();
                //Get NavigationModule
                _agentIdToNavigation[currentAgent.id] = currentAgent.GetModule<NavigationModule>();
                // Get SmartObjectModule
                _agentIdToSmartObjectModule[currentAgent.id] = currentAgent.GetModule<SmartObjectModule>();

                // Start overwrites this right after caching.
                _agentIdToNewTarget[currentAgent.id] = false;
            }
        }


        public void FindCoverFinderSupervisorAgent()
        {
            if (_coverFinder == null)
            {
                // Fetches the controller from the environment agent tagged with
                // KEY_JOB_COVER_FINDER.
                _coverFinder = currentAgent.environment.GetAgentByTag(KEY_JOB_COVER_FINDER).actor.gameObject.GetComponent<OptimalCoverFinderPostAgentCreationController>();
            }
        }

        /// <summary>
        /// Arrival callback bound in Start; it keys the flag by locomotion.owner, so it marks the
        /// agent that moved rather than whichever agent is current.
        /// </summary>
        private void DestinationReachedHandler(LocomotionModule locomotion)
        {
            // Unbinding first makes the handler fire once per Start.
            locomotion.destinationReached.Unbind(DestinationReachedHandler);
            locomotion.Stop();
            // Stop halts motion and StopCurrentPath drops the remaining path.
            locomotion.StopCurrentPath();
            _agentIdToDestination[locomotion.owner.id] = true;
        }

        public override void Step()
        {
            // A null target input leaves nothing to take cover from, so the node fails.
            if (_agentIdToTarget[currentAgent.id] == null)
            {
                Fail();
                return;
            }

            CoverSmartObjectComponent bestCover = null;
            // Starting at 0 with a strict > means only positive scores can win, rejected covers
            // score exactly 0, and on a tie the earlier cover in the list is kept.
            float bestScore = 0f;
            for (int i = 0, count = _coverFinder.covers.Count; i < count; ++i)
            {
                float co = ScoreCover(_coverFinder.covers[i], _agentIdToTarget[currentAgent.id], _agentIdToNewTarget[currentAgent.id]);
                if (co > bestScore)
                {
                    bestScore = co;
                    bestCover = _coverFinder.covers[i];
                }
            }
            // Cleared after scoring so the current-cover factor applies again from the next Step.
            _agentIdToNewTarget[currentAgent.id] = false;

            if (bestCover != null)
            {

                // Reference comparison; choosing the same cover again is not new and does not
                // restart movement.
                bool isNewCover = (_agentIdToCover[currentAgent.id] != bestCover);

                if (isNewCover && _agentIdToCover[currentAgent.id] != null)
                {
                    // Ending the smart-object use and unregistering the old cover before claiming
                    // the new one frees it for other agents' scoring.
                    _agentIdToSmartObjectModule[currentAgent.id].Cease(CoverHelper.COVER_KEY);
                    _agentIdToCover[currentAgent.id].RegisterAgent(null);
                }

                // Registered on every Step, even when the cover is unchanged.
                bestCover.RegisterAgent(currentAgent);
                _agentIdToCover[currentAgent.id] = bestCover;

                float dist = _coverFinder.GetDistance(bestCover.cover, currentAgent);
                // A squared distance under 0.0625 means within 0.25 units: the agent counts as
                // arrived and Interrupt stops its locomotion.
                if (dist < SQR_CLOSE_DISTANCE)
                {
                    _agentIdToDestination[currentAgent.id] = true;
                    Interrupt();
                }
                else
                {
                    // Movement is issued only when the cover changes, so a path already under way
                    // is not restarted each Step.
                    if (isNewCover)
                    {
                        // Pathfinding is used when navigation support is present; otherwise the
                        // agent moves straight toward the cover position.
                        if (_agentIdToNavigation[currentAgent.id].navigationSupport != null)
                        {
                            _agentIdToNavigation[currentAgent.id].FindPathTo(bestCover.position, true);
                        }
                        else
                        {
                            _agentIdToLocomotion[currentAgent.id].MoveTo(bestCover.position);
                        }
                    }
                }
            }
            else
            {
                // No cover scored above zero: release any claim, end the cover smart-object use,
                // fail and stop moving.
                if (_agentIdToCover[currentAgent.id] != null)
                {
                    _agentIdToCover[currentAgent.id].RegisterAgent(null);
                }
                if (_agentIdToSmartObjectModule.ContainsKey(currentAgent.id))
                {
                    _agentIdToSmartObjectModule[currentAgent.id].Cease(CoverHelper.COVER_KEY);
                }
                this.Fail();
                Interrupt();
            }

            // Keeps the claim map matching this Step's choice, null when nothing was found.
            _agentIdToCover[currentAgent.id] = bestCover;
            if (bestCover != null)
            {
                // Output symbol 0 carries the chosen cover's smart object, or null, for other
                // nodes to read.
                UpdateData<SmartObject>(GetOutputSymbol(0), bestCover.cover);
            }
            else
            {
                UpdateData<SmartObject>(GetOutputSymbol(0), null);
            }
        }


        /// <summary>
        /// Returns 0 as soon as any filter rejects the cover, otherwise a positive score; each
        /// filter returns early, so later lookups run only for covers that pass the earlier ones.
        /// </summary>
        private float ScoreCover(CoverSmartObjectComponent cover, Agent target, bool newTarget)
        {
            //If the cover is occupied, return zero immediately.
            if (cover.IsOccupiedByAnotherAgent(currentAgent))
            {
                return 0f;
            }

            //Find how well the cover is protecting from the target.
            float dot = _coverFinder.GetDotBetweenCoverForwardAndCoverToAgent(cover.cover, target);
            // Compared with the cached cosine: a larger dot means a smaller angle, so values below
            // it lie outside the cone.
            if (dot < _agentIdToCoverAngle[currentAgent.id])
                return 0f;

            //Find to the nearest ennemy and nearest teammate
            float minOpponentDistance = float.PositiveInfinity;
            float minTeamateDistance = float.PositiveInfinity;
            // Both start at infinity, so a value that SetCloserAgents leaves untouched passes its
            // check below.
            _coverFinder.SetCloserAgents(cover.cover, currentAgent, target, ref minTeamateDistance, ref minOpponentDistance);

            //If nearest ennemies are too close return zero immediately.
            if (minOpponentDistance < _agentIdToMinOpponentDistance[currentAgent.id])
            {
                return 0f;
            }
            if (minTeamateDistance < _agentIdToMinTeammateDistance[currentAgent.id])
            {
                return 0f;
            }

            //If we are too far from or too close to the cover, return zero immediately.
            float distanceToCover = _coverFinder.GetDistance(cover.cover, currentAgent);
            // Both sides are squared: a 10-unit maximum is stored as 100 and compared with the
            // squared distance.
            if (distanceToCover > _agentIdToMaxSelfDistance[currentAgent.id] || distanceToCover < _agentIdToMinSelfDistance[currentAgent.id])
            {
                return 0f;
            }

            //Find the distance to the target. If the target is too far from our weapon return ans score of 0
            float targetToCoverDistance = _coverFinder.GetDistance(cover.cover, target);
            // maxRange is squared here to match the squared target distance.
            if (targetToCoverDistance > _agentIdToWeapon[currentAgent.id].weapon.maxRange * _agentIdToWeapon[currentAgent.id].weapon.maxRange)
            {
                return 0f;
            }

            //Find how effective our weapon will be at the range of the cover. Return zero if we are too far from the effective range
            float weaponEffectiveness = _agentIdToWeapon[currentAgent.id].weapon.rangeCurve.Evaluate(Mathf.Sqrt(targetToCoverDistance));
            // The range curve is sampled at the real distance, hence the square root: a squared
            // distance of 400 samples it at 20.
            if (weaponEffectiveness < _agentIdToMinimalEffectiveness[currentAgent.id])
            {
                return 0f;
            }

            //If we are occupying the current spot decrease its cost not to move so often.
            float finalScore = (cover.currentAgent == currentAgent && !newTarget ? _agentIdToCurrentCoverFactor[currentAgent.id] : 1.0f) * weaponEffectiveness * (1.01f - distanceToCover / _agentIdToMaxSelfDistance[currentAgent.id]);
            // Example: max self distance 10 (stored 100), squared distance 25 and effectiveness
            // 0.8 give 0.8 × (1.01 − 0.25) = 0.608; on the occupied cover with factor 1.5 it
            // becomes 0.912. The 1.01 keeps a cover at exactly the maximum distance slightly
            // positive, so it can still win.
            return (finalScore);
        }


        public override void Interrupt()
        {
            // Guarded so nothing happens for an agent whose locomotion was never cached.
            if (_agentIdToLocomotion.ContainsKey(currentAgent.id) && _agentIdToLocomotion[currentAgent.id] != null)
            {
                // Stop is skipped when the locomotion has no actor.
                if (_agentIdToLocomotion[currentAgent.id].actor != null)
                {
                    _agentIdToLocomotion[currentAgent.id].Stop();
                    
                }
                if (_agentIdToLocomotion[currentAgent.id].destinationReached.HasCallback(DestinationReachedHandler))
                {
                    _agentIdToLocomotion[currentAgent.id].destinationReached.Unbind(DestinationReachedHandler);
                }
            }
        }

        /// <summary>
        /// Same cleanup as Interrupt, but Stop is called without the actor check.
        /// </summary>
        public override void Terminate()
        {
            if (_agentIdToLocomotion.ContainsKey(currentAgent.id))
            {
                _agentIdToLocomotion[currentAgent.id].Stop();
                if (_agentIdToLocomotion[currentAgent.id].destinationReached.HasCallback(DestinationReachedHandler))
                {
                    _agentIdToLocomotion[currentAgent.id].destinationReached.Unbind(DestinationReachedHandler);
                }
            }
        }

        /// <summary>
        /// Teleports by writing both the actor's stored position and its transform position.
        /// </summary>
        public void Snap(LocomotionModule locomotionModule, Vector3 position)
        {
            locomotionModule.actor.position = position;
            locomotionModule.actor.transform.position = position;
        }

        public override bool Complete()
        {
            // The dictionary indexer throws if Start never ran for the current agent.
            return _agentIdToDestination[currentAgent.id];
        }
    }
}
