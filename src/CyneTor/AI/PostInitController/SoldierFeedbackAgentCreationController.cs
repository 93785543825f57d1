/*
 * Drives a soldier's visual feedback. Once the sibling soldier controller has initialized the
 * agent, it spawns a marker, adds a feedback module and subscribes to ability, health, stat and
 * blackboard events. Outlines are shown by swapping the skinned mesh renderer's material. Requests
 * wait in a queue whose head is the outline on screen; when the head's timer stops, the default
 * material is restored and the next entry is promoted. A running-ability counter stops the outline
 * timer when the last ability ends, and the blackboard's marked flag is mirrored into the owner's
 * StatModule targeted flag.
 */
using Fentanor.AI.Controller;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Type;
using CyneTor.UnityComponent;
using UnityEngine;

namespace CyneTor.AI.PostInitController
{
    public class SoldierFeedbackAgentCreationController : PostAgentCreationController
    {
        public string characterName = string.Empty;

        public int spawnIndex;

        public GfxConfig gfxConfig;

        public SkinnedMeshRenderer skinnedMeshRenderer;

        public InputConfig inputConfig;

        public Sprite characterAbilitySprite;

        private SoldierMarkerMonoBehaviour _soldierMarker;
        public SoldierMarkerMonoBehaviour soldierMarker { get { return _soldierMarker; } }
        private Material _defaultMaterial;
        /// <summary>
        /// Timer for the outline at the head of the queue; it is replaced each time a new head is
        /// shown and disposed on destroy.
        /// </summary>
        private Timer _outlineTimer;
        /// <summary>
        /// Time.time at which a hold began; it is used to work out how much of the hold window is
        /// left.
        /// </summary>
        private float _holdStartedTime;
        /// <summary>
        /// Number of abilities that have started but not yet ended on this agent.
        /// </summary>
        private int _numAbilityRunning;

        public override void PostInitialization(Agent agent)
        {
            // Requires a SoldierPostAgentCreationController on the same object. If that controller
            // has already initialized, feedback is bound now; otherwise it is bound when its
            // initialized event fires.
            SoldierPostAgentCreationController soldierPostAgentCreationController = GetComponent<SoldierPostAgentCreationController>();

            if (soldierPostAgentCreationController.initialize)
            {
                BindFeedback(agent);
            }
            else
            {
                soldierPostAgentCreationController.initialized.Bind(delegate (Agent a)
                {
                    BindFeedback(a);
                });
            }
        }

        private void BindFeedback(Agent agent)
        {
            _soldierMarker = Instantiate(gfxConfig.SoldierMarkerPrefab.GetComponent<SoldierMarkerMonoBehaviour>());

            agent.AddModule(new FeedbackModule(null, _soldierMarker));

            // All four modules must already be on the agent; a missing one makes the Bind calls
            // below throw.
            AbilityModule abilityModule = agent.GetModule<AbilityModule>();
            HealthModule healthModule = agent.GetModule<HealthModule>();
            BlackboardModule blackboardModule = agent.GetModule<BlackboardModule>();
            StatModule statModule = agent.GetModule<StatModule>();

            abilityModule.abilityStarted.Bind(AbilityStartHandler);
            abilityModule.abilityEnded.Bind(AbilityEndHandler);
            healthModule.killed.Bind(AgentKilledHandler);
            statModule.buffAdded.Bind(BuffAddedHandler);

            // The spawn index is written before the changed handler is bound. The name write below
            // happens after binding, so it reaches BlackboardChangedHandler, which ignores every
            // key except "Marked".
            blackboardModule.data.Set(BlackboardHelper.SPAWN_INDEX, spawnIndex);
            blackboardModule.changed.Bind(BlackboardChangedHandler);
            blackboardModule.data.Set(BlackboardHelper.NAME, characterName);
        }

        private void BlackboardChangedHandler(BlackboardModule blackboard, string key)
        {
            // Copies the marked flag, read with false as the default, into the owner's StatModule
            // targeted flag.
            if (key == "Marked")
            {
                SetTargetedStatusToAgent(blackboard.owner, blackboard.data.Get(BlackboardHelper.MARKED, false));
            }
        }

        public override void UpdateAgent(Agent agent)
        {
            
        }

        private void BurstAddedHandler(Fentanor.AI.Core.Msa.Module.Tag.ArchetypeModule a)
        {
            SetOutline(gfxConfig.burstMaterial, inputConfig.burstDuration);
        }

        private void FireSupportAddedHandler(Fentanor.AI.Core.Msa.Module.Tag.ArchetypeModule a)
        {
            // A duration of -1 keeps this outline up without a timer until
            // FireSupportRemovedHandler clears it.
            SetOutline(gfxConfig.burstMaterial, -1);
        }

        private void FireSupportRemovedHandler(Fentanor.AI.Core.Msa.Module.Tag.ArchetypeModule a)
        {
            ClearOutline();
        }

        /// <summary>
        /// Number of seconds the outline set by AgainAddedHandler lasts.
        /// </summary>
        private const float AGAIN_FEEDBACK_DURATION = 2;

        private void AgainAddedHandler (Fentanor.AI.Core.Msa.Module.Tag.ArchetypeModule a)
        {
            SetOutline(gfxConfig.burstMaterial, AGAIN_FEEDBACK_DURATION);
        }

        private void SetTargetedStatusToAgent(Agent target, bool boolean)
        {
            if (target != null)
            {
                target.GetModule<StatModule>().targeted = boolean;
            }
        }

        private void HoldAddedHandler (Fentanor.AI.Core.Msa.Module.Tag.ArchetypeModule a)
        {
            _holdStartedTime = Time.time;
        }

        private void BuffAddedHandler(StatModule module, Buff buff)
        {
            // A restore-AP buff with a flat value of 1 shows the outline for whatever remains of
            // the hold window. For example, holdDuration 3 and a hold that started 1 s ago give 2
            // s; once the window has passed, nothing is shown.
            if (buff.statIndex == (int)AiStatEnum.RESTORE_AP && buff.statFlatValue == 1)
            {
                float remainingDuration = inputConfig.holdDuration - (Time.time - _holdStartedTime);

                if (remainingDuration > 0 && skinnedMeshRenderer != null)
                {
                    SetOutline(gfxConfig.burstMaterial, remainingDuration);
                }
            }
        }

        private void AbilityStartHandler (AbilityModule abilityModule, AbilityConfig config)
        {
            _numAbilityRunning++;
        }

        private void AbilityEndHandler(AbilityModule a, AbilityConfig config)
        {
            _numAbilityRunning--;

            // The outline timer is stopped only when the last running ability ends, so overlapping
            // abilities keep it going.
            if (_numAbilityRunning == 0 && _outlineTimer != null)
            {
                _outlineTimer.Stop();
            }
        }

        private void AgentKilledHandler (HealthModule healthModule)
        {
            // A killed agent is no longer flagged as targeted.
            SetTargetedStatusToAgent(healthModule.owner, false);
        }

        private void SetOutline (Material material, float duration = -1)
        {
            // A zero duration is ignored, and -1 means no timer is created.
            if (skinnedMeshRenderer != null && duration != 0)
            {
                AddOutlineToQueue(material, duration);
            }
        }

        private void OutlineTimerStoppedHandler(Timer timer)
        {
            // Restores the default material and then advances the queue. ClearOutline also calls
            // this directly, passing a null timer.
            if (gameObject != null)
            {
                if (skinnedMeshRenderer != null)
                {
                    skinnedMeshRenderer.material = _defaultMaterial;
                }

                RemoveOutlineFromQueue();
            }
        }

        #region Outline queue

        /// <summary>
        /// These are parallel lists: entry i pairs a material with its absolute end time in
        /// Time.time, and entry 0 is the outline currently on screen.
        /// </summary>
        private System.Collections.Generic.List<Material> _outlineQueueMaterials = new System.Collections.Generic.List<Material>();
        private System.Collections.Generic.List<float> _outlineQueueEndTimes = new System.Collections.Generic.List<float>();

        private void AddOutlineToQueue(Material material, float duration)
        {
            if (_outlineQueueMaterials.Count == 0)
            {
                // An empty queue means nothing is showing, so the new outline becomes the head and
                // is applied at once. It takes the default material's colour, or white when that
                // material has no _Color property.
                _outlineQueueMaterials.Insert(0, material);
                _outlineQueueEndTimes.Insert(0, Time.time + duration);

                skinnedMeshRenderer.material = material;
                skinnedMeshRenderer.material.color = _defaultMaterial.HasProperty("_Color") ? _defaultMaterial.color : Color.white;

                if (_outlineTimer != null)
                {
                    _outlineTimer.Dispose();
                }

                // With -1 no timer is created, so the outline stays until it is cleared.
                if (duration != -1)
                {
                    _outlineTimer = new Timer(duration, false, _agentController.agent.environment);
                    _outlineTimer.stopped.Bind(OutlineTimerStoppedHandler);
                    _outlineTimer.Start();
                }
            }
            else
            {
                // Later requests wait behind the head with an absolute end time. A -1 request
                // queued at t=10 stores 9, so it gets a zero-length timer when it is promoted.
                _outlineQueueMaterials.Add(material);
                _outlineQueueEndTimes.Add(Time.time + duration);
            }
        }

        private void RemoveOutlineFromQueue()
        {
            if (_outlineQueueEndTimes.Count == 0)
            {
                return;
            }

            // Drops the finished head. The next entry, if any, is applied and timed for its
            // remaining time: an end time of 9 reached at t=7 gives a 2 s timer, and an end time
            // already passed is clamped to 0.
            _outlineQueueMaterials.RemoveAt(0);
            _outlineQueueEndTimes.RemoveAt(0);

            if (_outlineQueueMaterials.Count != 0)
            {
                skinnedMeshRenderer.material = _outlineQueueMaterials[0];
                skinnedMeshRenderer.material.color = _defaultMaterial.HasProperty("_Color") ? _defaultMaterial.color : Color.white;
                

                if (_outlineTimer != null)
                {
                    _outlineTimer.Dispose();
                }

                _outlineTimer = new Timer(Mathf.Max(0, _outlineQueueEndTimes[0] - Time.time), false, _agentController.agent.environment);
                _outlineTimer.stopped.Bind(OutlineTimerStoppedHandler);
                _outlineTimer.Start();
            }
        }

        private void ClearOutline()
        {
            // The timer is disposed and the stop handler is run directly. This removes the head
            // outline now and promotes any queued one.
            if (_outlineTimer != null)
            {
                _outlineTimer.Dispose();
            }

            OutlineTimerStoppedHandler(null);
        }

        #endregion

        public void OnDestroy()
        {
            // Disposes a pending outline timer when the component is destroyed.
            if (_outlineTimer != null)
            {
                _outlineTimer.Dispose();
            }
        }
    }
}
