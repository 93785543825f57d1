/*
 * Drives the fire-support order effect. When a soldier's OrderFxModule reports activation, its
 * owner becomes the main agent and the assisting agents listed on its blackboard are collected,
 * and each one contributes a position once its blackboard holds one. When all expected positions
 * have arrived, or there are no assistants, the duration effect starts at the main agent and
 * health listeners are bound on RED soldiers. Damage those soldiers take from the main or
 * assisting agents is summed and evaluated on the scaling curve to raise the effect's threshold.
 * Deactivation or the end of the wave unbinds the listeners and releases the effect.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.UnityComponent.FX;
using UnityEngine;

namespace CyneTor.View {
    public class FireSupportOrderView : SF_AbstractFxView {
        private static readonly FxEnum ORDER_FIRE_SUPPORT_DURATION = FxEnum.ORDER_FIRE_SUPPORT_DURATION_01;

        private Agent _mainAgent;
        private List<Agent> _assistingAgents = new List<Agent>();
        /// <summary>
        /// Number of positions StartFireSupportDuration waits for; it is set before any position is
        /// collected, so the count check in OnAssistingAgentBlackboardChanged compares against the
        /// right total.
        /// </summary>
        private int _assistingAgentCount;
        /// <summary>
        /// Filled in the order the positions arrive, which need not match the order of
        /// _assistingAgents.
        /// </summary>
        private List<Vector3> _assistingPositions = new List<Vector3>();      
        /// <summary>
        /// Damage totals keyed by the damaged enemy's id. They are cleared on each activation, so
        /// totals never carry over between orders.
        /// </summary>
        private Dictionary<uint, ScalingData> _agentIdToScalingData = new Dictionary<uint, ScalingData>();

        /// <summary>
        /// True from an activation until its deactivation or the end of the wave; OnDestroy and
        /// OnBattleEnded use it to decide whether listeners must be cleared.
        /// </summary>
        private bool _isActive;

        [SerializeField]
        private AnimationCurve _scalingCurve = new AnimationCurve();

        protected override void OnDestroy() {
            base.OnDestroy();

            AgentSet soldierAgents = GetSoldiers();
            if(soldierAgents != null) {
                foreach(Agent soldierAgent in soldierAgents) {
                    OrderFxModule orderFxModule = soldierAgent.GetModule<OrderFxModule>();
                    // HasCallback guards the unbind, so soldiers that were never bound are
                    // skipped.
                    if(orderFxModule != null && orderFxModule.fireSupportActivated.HasCallback(OnFireSupportActivated)) {
                        orderFxModule.fireSupportActivated.Unbind(OnFireSupportActivated);
                    }
                }
            }

            if(_isActive) {
                ClearAllAgents();
            }
        }

        protected override void OnBattleReady() {
            AgentSet soldierAgents = GetSoldiers();
            foreach(Agent soldierAgent in soldierAgents) {
                OrderFxModule orderFxModule = soldierAgent.GetModule<OrderFxModule>();
                orderFxModule.fireSupportActivated.Bind(OnFireSupportActivated);
            }
        }

        protected override void OnBattleEnded() {
            if(_isActive) {
                ClearAllAgents();
                ReleaseFxBehaviour(ORDER_FIRE_SUPPORT_DURATION);
            }

            _isActive = false;
        }

        /// <summary>
        /// Fires on both edges of the order. An activation first resets all per-order state, so a
        /// second activation replaces the first instead of merging with it.
        /// </summary>
        private void OnFireSupportActivated(OrderFxModule orderFxModule, bool active) {
            _isActive = active;

            if(active) {
                _mainAgent = null;
                _assistingAgents.Clear();
                _assistingAgentCount = 0;
                _assistingPositions.Clear();
                _agentIdToScalingData.Clear();

                _mainAgent = orderFxModule.owner;
                BlackboardModule blackboardModule = orderFxModule.owner.GetModule<BlackboardModule>();
                // Assistants come from the main agent's blackboard. A missing blackboard or an
                // empty set means fire support with no assistants, and the duration starts at
                // once.
                AgentSet agents = blackboardModule?.data.Get<AgentSet>(BlackboardHelper.ASSISTING_AGENTS);
                if(agents != null && agents.Count > 0) {
                    _assistingAgentCount = agents.Count;
                    foreach(Agent agent in agents) {
                        BlackboardModule agentBlackboardModule = agent.GetModule<BlackboardModule>();
                        if(agentBlackboardModule != null) {
                            SmartObject agentPosition = agentBlackboardModule.data.Get<SmartObject>(BlackboardHelper.ASSISTING_AGENT_POSITION);
                            // An assistant whose position is not written yet is waited on through
                            // its blackboard's changed event. A position that is already written
                            // goes through the same handler immediately.
                            if(agentPosition == null) {
                                agentBlackboardModule.changed.Bind(OnAssistingAgentBlackboardChanged);
                            } else {
                                OnAssistingAgentBlackboardChanged(agentBlackboardModule, BlackboardHelper.ASSISTING_AGENT_POSITION);
                            }
                        }

                        // Added even when it has no blackboard, so its damage still counts in
                        // IsFireSupportAgent.
                        _assistingAgents.Add(agent);
                    }
                } else {
                    StartFireSupportDuration();
                }
            } else {
                ClearAllAgents();
                ReleaseFxBehaviour(ORDER_FIRE_SUPPORT_DURATION);
            }
        }

        /// <summary>
        /// Ignores every other blackboard key. On the position key it unbinds, so each assistant
        /// records exactly one actor position. Example: with three assistants, the duration starts
        /// on the third recorded position.
        /// </summary>
        private void OnAssistingAgentBlackboardChanged(BlackboardModule blackboardModule, string label) {
            if(label.CompareTo(BlackboardHelper.ASSISTING_AGENT_POSITION) == 0) {
                if(blackboardModule.changed.HasCallback(OnAssistingAgentBlackboardChanged)) {
                    blackboardModule.changed.Unbind(OnAssistingAgentBlackboardChanged);
                }

                SmartObject agentPosition = blackboardModule.data.Get<SmartObject>(BlackboardHelper.ASSISTING_AGENT_POSITION);
                _assistingPositions.Add(agentPosition.actor.transform.position);
                if(_assistingPositions.Count == _assistingAgentCount) {
                    StartFireSupportDuration();
                }
            }
        }

        private void StartFireSupportDuration() {
            // Enemy health listeners are bound only here, so damage dealt before all assistant
            // positions arrive is not counted.
            AgentSet enemyAgents = GetSoldiers(TeamHelper.RED);
            foreach(Agent enemyAgent in enemyAgents) {
                HealthModule healthModule = enemyAgent.GetModule<HealthModule>();
                if(healthModule != null) {
                    healthModule.healthChanged.Bind(OnTargetHealthChanged);
                }
            }

            // The effect is owned by the main agent, and both positions are assigned before Reset
            // is called on it.
            FireSupportDurationFxBehaviour fireSupportDurationFxBehaviour = (FireSupportDurationFxBehaviour)_fxCollection.AddFxBehaviour(ORDER_FIRE_SUPPORT_DURATION, null, _mainAgent);
            if(fireSupportDurationFxBehaviour != null) {
                fireSupportDurationFxBehaviour.mainPosition = _mainAgent.actor.position;
                fireSupportDurationFxBehaviour.assistingPositions = _assistingPositions;
                fireSupportDurationFxBehaviour.Reset();
            }
        }

        private void OnTargetHealthChanged(HealthModule healthModule) {
            // Counts only damage (a negative delta) dealt by the main agent or an assisting agent.
            if(healthModule.lastDamageDelta < 0 && IsFireSupportAgent(healthModule.lastOriginAgentId)) {
                if(!_agentIdToScalingData.ContainsKey(healthModule.owner.id)) {
                    _agentIdToScalingData.Add(healthModule.owner.id, new ScalingData() {
                        totalDamage = 0f
                    });
                }

                ScalingData scalingData = _agentIdToScalingData[healthModule.owner.id];
                // Subtracting the negative delta adds a positive amount, so a delta of -30 raises
                // the target's total by 30. ScalingData is a struct, so the changed copy is stored
                // back on the next line.
                scalingData.totalDamage -= healthModule.lastDamageDelta;
                _agentIdToScalingData[healthModule.owner.id] = scalingData;

                // The curve input is the damage summed over all targets, not per target: 40 on one
                // enemy and 60 on another give 100.
                float totalDamage = 0f;
                foreach(ScalingData tempScalingData in _agentIdToScalingData.Values) {
                    totalDamage += tempScalingData.totalDamage;
                }

                FireSupportDurationFxBehaviour fireSupportDurationFxBehaviour = (FireSupportDurationFxBehaviour)_fxCollection.GetFxBehaviour(ORDER_FIRE_SUPPORT_DURATION);
                if(fireSupportDurationFxBehaviour != null) {
                    // The else-if chain raises the threshold by at most one level per hit, up to
                    // 3. Example: at threshold 0 with a curve value of 2.5, this hit sets it to 1,
                    // and the next hit that still evaluates to 2 or more sets it to 2.
                    if(fireSupportDurationFxBehaviour.fireSupportThreshold < 1 && _scalingCurve.Evaluate(totalDamage) >= 1) {
                        fireSupportDurationFxBehaviour.fireSupportThreshold++;
                    } else if(fireSupportDurationFxBehaviour.fireSupportThreshold < 2 && _scalingCurve.Evaluate(totalDamage) >= 2) {
                        fireSupportDurationFxBehaviour.fireSupportThreshold++;
                    } else if(fireSupportDurationFxBehaviour.fireSupportThreshold < 3 && _scalingCurve.Evaluate(totalDamage) >= 3) {
                        fireSupportDurationFxBehaviour.fireSupportThreshold++;
                    }
                }
            }
        }

        private bool IsFireSupportAgent(uint agentId) {
            bool result = _mainAgent.id == agentId;
            if(!result) {
                for(int i = 0, length = _assistingAgents.Count; i < length; ++i) {
                    if(_assistingAgents[i] != null && _assistingAgents[i].id == agentId) {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Undoes every binding made for the current order: pending blackboard waits on assistants
        /// and health listeners on RED soldiers. HasCallback lets this run even when
        /// StartFireSupportDuration never ran.
        /// </summary>
        private void ClearAllAgents() {
            for(int i = 0, length = _assistingAgents.Count; i < length; ++i) {
                BlackboardModule blackboardModule = _assistingAgents[i]?.GetModule<BlackboardModule>();
                if(blackboardModule != null && blackboardModule.changed.HasCallback(OnAssistingAgentBlackboardChanged)) {
                    blackboardModule.changed.Unbind(OnAssistingAgentBlackboardChanged);
                }
            }

            AgentSet enemyAgents = GetSoldiers(TeamHelper.RED);
            foreach(Agent enemyAgent in enemyAgents) {
                HealthModule healthModule = enemyAgent.GetModule<HealthModule>();
                if(healthModule != null && healthModule.healthChanged.HasCallback(OnTargetHealthChanged)) {
                    healthModule.healthChanged.Unbind(OnTargetHealthChanged);
                }
            }
        }

        private struct ScalingData {
            public float totalDamage;
        }
    }
}
