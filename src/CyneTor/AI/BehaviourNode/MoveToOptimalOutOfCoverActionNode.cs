/*
 * Picks, each tick, the highest-scoring out-of-cover smart object for an agent relative to a
 * target agent, claims it and moves the agent there. Per-agent state lives in dictionaries keyed
 * by agent id, since one node instance can serve several agents through currentAgent. Start caches
 * parameters and modules on an agent's first run, binds the arrival callback and records whether
 * the target changed; Step then scores every entry in the shared controller's outOfCovers list,
 * with no facing-angle filter. Completion is reported through a per-agent destination flag that is
 * set on arrival or when the agent is already within 0.25 units.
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
    public class MoveToOptimalOutOfCoverActionNode : ActionBehaviourNode
    {
        /// <summary>
        /// Parameter positions; the four distances are plain lengths that are squared when cached.
        /// </summary>
        private static readonly int TARGET_PARAM_INDEX = 0;
        private static readonly int MIN_DISTANCE_ENNEMIES_PARAM_INDEX = 1;
        private static readonly int MIN_DISTANCE_ALLIES_PARAM_INDEX = 2;
        private static readonly int MIN_SELF_DISTANCE_PARAM_INDEX = 3;
        private static readonly int MAX_SELF_DISTANCE_PARAM_INDEX = 4;
        private static readonly int CURRENT_COVER_PRIORITY_PARAM_INDEX = 5;
        private static readonly int MINIMAL_WEAPON_EFFECTIVENESS_PARAM_INDEX = 6;

        /// <summary>
        /// 0.0625, the square of 0.25, because GetDistance results are compared with squared
        /// thresholds here.
        /// </summary>
        private static readonly float SQR_CLOSE_DISTANCE = 0.25f * 0.25f;

        /// <summary>
        /// Found once per node instance and shared by every agent it serves.
        /// </summary>
        private OptimalCoverFinderPostAgentCreationController _coverFinder = null;

        private readonly string KEY_JOB_COVER_FINDER = "CoverFinder";


        private Dictionary<uint, Agent> _agentIdToTarget = new Dictionary<uint, Fentanor.AI.Core.Msa.Agent>();
        /// <summary>
        /// True after Start sees a changed target; while set, ScoreOutOfCover ignores the
        /// stay-in-place factor.
        /// </summary>
        private Dictionary<uint, bool> _agentIdToNewTarget = new Dictionary<uint, bool>();

        /// <summary>
        /// This and the next three limits hold squared distances.
        /// </summary>
        private Dictionary<uint, float> _agentIdToMinTeammateDistance = new Dictionary<uint, float>();
        private Dictionary<uint, float> _agentIdToMinOpponentDistance = new Dictionary<uint, float>();
        private Dictionary<uint, float> _agentIdToMinSelfDistance = new Dictionary<uint, float>();
        private Dictionary<uint, float> _agentIdToMaxSelfDistance = new Dictionary<uint, float>();
        /// <summary>
        /// Multiplier on the score of the spot the agent already occupies while the target is
        /// unchanged.
        /// </summary>
        private Dictionary<uint, float> _agentIdToCurrentOutOfCoverFactor = new Dictionary<uint, float>();
        private Dictionary<uint, float> _agentIdToMinimalEffectiveness = new Dictionary<uint, float>();

        private Dictionary<uint, WeaponModule> _agentIdToWeapon = new Dictionary<uint, WeaponModule>();
        private Dictionary<uint, LocomotionModule> _agentIdToLocomotion = new Dictionary<uint, LocomotionModule>();
        private Dictionary<uint, NavigationModule> _agentIdToNavigation = new Dictionary<uint, NavigationModule>();
        private Dictionary<uint, SmartObjectModule> _agentIdToSmartObjectModule = new Dictionary<uint, SmartObjectModule>();

        /// <summary>
        /// Completion flag for Complete, set by the arrival handler or by Step when the agent is
        /// already close.
        /// </summary>
        private Dictionary<uint, bool> _agentIdToDestination = new Dictionary<uint, bool>();

        /// <summary>
        /// Spot currently claimed by the agent, or null; released when another spot wins.
        /// </summary>
        private Dictionary<uint, OutOfCoverSmartObjectComponent> _agentIdToOutOfCover = new Dictionary<uint, OutOfCoverSmartObjectComponent>();


        public override AbstractBehaviourNode Clone()
        {
            // Returns a fresh node whose per-agent dictionaries are empty.
            return new MoveToOptimalOutOfCoverActionNode();
        }

        public override void Start()
        {
            // Lets the tree reach Interrupt and Terminate for this agent.
            BindTreeInteruption(currentAgent);
            BindTreeTerminate(currentAgent);
            FindCoverFinderSupervisorAgent();
            // Must run before the dictionary reads below, which rely on entries it creates on an
            // agent's first Start.
            CacheNodeParamattersAndModuleForAgent();


            _agentIdToLocomotion[currentAgent.id].Restore();
            // Avoids binding twice on repeated Starts; the handler unbinds itself after it fires.
            if (!_agentIdToLocomotion[currentAgent.id].destinationReached.HasCallback(DestinationReachedHandler))
            {
                _agentIdToLocomotion[currentAgent.id].destinationReached.Bind(DestinationReachedHandler);
            }
            // Cleared so a new run cannot complete on a previous arrival.
            _agentIdToDestination[currentAgent.id] = false;

            // An out-of-cover smart object still in use becomes the current claim; otherwise any
            // stale claim is unregistered so other agents can take it.
            SmartObject activeSO = _agentIdToSmartObjectModule[currentAgent.id].GetCurrentSmartObject(OutOfCoverHelper.COVER_KEY);
            if (activeSO != null)
            {
                _agentIdToOutOfCover[currentAgent.id] = activeSO.GetComponent<OutOfCoverSmartObjectComponent>();
            }
            else
            {
                if (_agentIdToOutOfCover.ContainsKey(currentAgent.id) && _agentIdToOutOfCover[currentAgent.id] != null)
                {
                    _agentIdToOutOfCover[currentAgent.id].RegisterAgent(null);
                }
                _agentIdToOutOfCover[currentAgent.id] = null;
            }
            var inputTarget = AccessData<Agent>(GetParametersSymbol(TARGET_PARAM_INDEX));
            // The cached target starts null, so the first non-null input counts as a new target.
            _agentIdToNewTarget[currentAgent.id] = ((_agentIdToTarget[currentAgent.id] != inputTarget) ? true : false);
            _agentIdToTarget[currentAgent.id] = inputTarget;
        }

        public void FindCoverFinderSupervisorAgent()
        {
            if (_coverFinder == null)
            {
                // Resolves the controller from the environment agent tagged with
                // KEY_JOB_COVER_FINDER.
                _coverFinder = currentAgent.environment.GetAgentByTag(KEY_JOB_COVER_FINDER).actor.gameObject.GetComponent<OptimalCoverFinderPostAgentCreationController>();
            }
        }

        public void CacheNodeParamattersAndModuleForAgent()
        {
            // Guarded by the weapon entry alone, so parameters are read only on an agent's first
            // Start.
            if (!_agentIdToWeapon.ContainsKey(currentAgent.id))
            {

                float minDistanceToEnnemies = AccessData<float>(GetParametersSymbol(MIN_DISTANCE_ENNEMIES_PARAM_INDEX));
                // Squared so ScoreOutOfCover can compare with squared distances without square
                // roots; 4 units becomes 16.
                minDistanceToEnnemies *= minDistanceToEnnemies;
                float minDistanceToAllies = AccessData<float>(GetParametersSymbol(MIN_DISTANCE_ALLIES_PARAM_INDEX));
                minDistanceToAllies *= minDistanceToAllies;
                float minDistanceToSelf = AccessData<float>(GetParametersSymbol(MIN_SELF_DISTANCE_PARAM_INDEX));
                minDistanceToSelf *= minDistanceToSelf;
                float maxDistanceToSelf = AccessData<float>(GetParametersSymbol(MAX_SELF_DISTANCE_PARAM_INDEX));
                maxDistanceToSelf *= maxDistanceToSelf;


                // Seeds the target entry that Start compares against.
                _agentIdToTarget[currentAgent.id] = null;
                //Get weaponModule
                _agentIdToWeapon[currentAgent.id] = currentAgent.GetModule<WeaponModule>();
                _agentIdToCurrentOutOfCoverFactor[currentAgent.id] = AccessData<float>(GetParametersSymbol(CURRENT_COVER_PRIORITY_PARAM_INDEX));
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
            }
        }

        /// <summary>
        /// Arrival callback bound in Start; it keys its lookups by locomotion.owner rather than
        /// currentAgent and unbinds itself first, so it fires once per Start.
        /// </summary>
        private void DestinationReachedHandler(LocomotionModule locomotion)
        {
            locomotion.destinationReached.Unbind(DestinationReachedHandler);
            // Reads the owner's claimed spot, which Step records before issuing any move, and
            // passes its position to Snap before marking arrival.
            Snap(locomotion, _agentIdToOutOfCover[locomotion.owner.id].position);
            _agentIdToDestination[locomotion.owner.id] = true;
        }


        public override void Step()
        {
            // Without a target there is nothing to score against, so the node fails.
            if (_agentIdToTarget[currentAgent.id] == null)
            {
                Fail();
                return;
            }

            OutOfCoverSmartObjectComponent bestOutOfCover = null;
            // Starting at 0 with a strict > means only positive scores can win, and on a tie the
            // earlier entry is kept.
            float bestScore = 0f;
            for (int i = 0, count = _coverFinder.outOfCovers.Count; i < count; ++i)
            {
                float co = ScoreOutOfCover(_coverFinder.outOfCovers[i], _agentIdToTarget[currentAgent.id], _agentIdToNewTarget[currentAgent.id]);
                if (co > bestScore)
                {
                    bestScore = co;
                    bestOutOfCover = _coverFinder.outOfCovers[i];
                }
            }

            if (bestOutOfCover != null)
            {
                // Reference comparison; choosing the same spot again does not restart movement.
                bool isNewCover = (_agentIdToOutOfCover[currentAgent.id] != bestOutOfCover);

                if (isNewCover && _agentIdToOutOfCover[currentAgent.id] != null)
                {
                    // Ends the smart-object use and unregisters the old spot so other agents can
                    // score it.
                    _agentIdToSmartObjectModule[currentAgent.id].Cease(OutOfCoverHelper.COVER_KEY);
                    _agentIdToOutOfCover[currentAgent.id].RegisterAgent(null);
                }

                // Registered on every Step, even when the spot is unchanged.
                bestOutOfCover.RegisterAgent(currentAgent);
                _agentIdToOutOfCover[currentAgent.id] = bestOutOfCover;

                float dist = _coverFinder.GetDistance(bestOutOfCover.smartObject, currentAgent);
                // A squared distance under 0.0625 means within 0.25 units: pass the spot's
                // position to Snap, mark arrival and stop moving.
                if (dist < SQR_CLOSE_DISTANCE)
                {
                    Snap(_agentIdToLocomotion[currentAgent.id], bestOutOfCover.smartObject.position);
                    _agentIdToDestination[currentAgent.id] = true;
                    Interrupt();
                }
                else if (isNewCover)
                {
                    // Reached only for a new spot: pathfinding when navigation support exists,
                    // otherwise a direct move toward the spot.
                    if (_agentIdToNavigation[currentAgent.id].navigationSupport != null)
                    {
                        _agentIdToNavigation[currentAgent.id].FindPathTo(bestOutOfCover.position, true);
                    }
                    else
                    {
                        _agentIdToLocomotion[currentAgent.id].MoveTo(bestOutOfCover.position);
                    }
                }
            }
            else
            {
                // Nothing scored above zero: release any claim, end the smart-object use, fail and
                // stop moving.
                if (_agentIdToOutOfCover[currentAgent.id] != null)
                {
                    _agentIdToOutOfCover[currentAgent.id].RegisterAgent(null);
                }
                if (_agentIdToSmartObjectModule.ContainsKey(currentAgent.id))
                {
                    _agentIdToSmartObjectModule[currentAgent.id].Cease(OutOfCoverHelper.COVER_KEY);
                }
                this.Fail();
                Interrupt();
            }


            // Output symbol 0 carries the chosen smart object, or null, for other nodes to read.
            if (bestOutOfCover != null)
            {
                UpdateData<SmartObject>(GetOutputSymbol(0), bestOutOfCover.smartObject);
            }
            else
            {
                UpdateData<SmartObject>(GetOutputSymbol(0), null);
            }
        }


        /// <summary>
        /// Returns 0 as soon as any filter rejects the spot, otherwise a positive score built from
        /// weapon effectiveness and closeness to the agent.
        /// </summary>
        private float ScoreOutOfCover(OutOfCoverSmartObjectComponent outOfCover, Agent target, bool newTarget)
        {
            //If the cover is occupied, return zero immediately.
            if (outOfCover.IsOccupiedByAnotherAgent(currentAgent))
            {
                return 0f;
            }

            //Find to the nearest ennemy and nearest teammate
            float minOpponentDistance = float.PositiveInfinity;
            // Both start at infinity, so a value that SetCloserAgents leaves untouched passes its
            // check below.
            float minTeamateDistance = float.PositiveInfinity;
            _coverFinder.SetCloserAgents(outOfCover.smartObject, currentAgent, target, ref minTeamateDistance, ref minOpponentDistance);


            //If nearest ennemies are too close return zero immediately.
            if (minOpponentDistance < _agentIdToMinOpponentDistance[currentAgent.id])
            {
                return 0f;
            }
            if (minTeamateDistance < _agentIdToMinTeammateDistance[currentAgent.id])
            {
                return 0f;
            }

            //If we are too far from or too close to the out of cover, return zero immediately.
            float distanceToOutOfCover = _coverFinder.GetDistance(outOfCover.smartObject, currentAgent);
            // Both sides are squared: a maximum of 8 units is stored as 64.
            if (distanceToOutOfCover > _agentIdToMaxSelfDistance[currentAgent.id] || distanceToOutOfCover < _agentIdToMinSelfDistance[currentAgent.id])
            {
                return 0f;
            }

            //Find the distance to the target. If the target is too far from our weapon return ans score of 0
            float targetToCoverDistance = _coverFinder.GetDistance(outOfCover.smartObject, target);
            // maxRange is squared to match the squared target distance.
            if (targetToCoverDistance > _agentIdToWeapon[currentAgent.id].weapon.maxRange * _agentIdToWeapon[currentAgent.id].weapon.maxRange)
            {
                return 0f;
            }

            //Find how effective our weapon will be at the range of the out of cover. Return zero if we are too far from the effective range
            float weaponEffectiveness = _agentIdToWeapon[currentAgent.id].weapon.rangeCurve.Evaluate(Mathf.Sqrt(targetToCoverDistance));
            // The range curve was sampled at the real distance, the square root of the squared one
            // (225 gives 15); below the cached minimum the spot is rejected.
            if (weaponEffectiveness < _agentIdToMinimalEffectiveness[currentAgent.id])
            {
                return 0f;
            }

            //If we are occupying the current spot decrease its cost not to move so often.
            float finalScore = (outOfCover.currentAgent == currentAgent && !newTarget ? _agentIdToCurrentOutOfCoverFactor[currentAgent.id] : 1.0f)
                * weaponEffectiveness * (1.01f - distanceToOutOfCover / _agentIdToMaxSelfDistance[currentAgent.id]);
            // Example: max self distance 10 (stored 100), squared distance 64 and effectiveness
            // 0.5 give 0.5 × (1.01 − 0.64) = 0.185; the 1.01 keeps a spot at exactly the maximum
            // distance at a small positive score.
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

        public void Snap(LocomotionModule locomotionModule, Vector3 position)
        {
        }

        public override bool Complete()
        {
            // The dictionary indexer throws if Start never ran for the current agent.
            return _agentIdToDestination[currentAgent.id];
        }



    }
}
