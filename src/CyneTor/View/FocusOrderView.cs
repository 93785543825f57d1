/*
 * Scales the focused-impact effect by the damage a soldier takes while under the focus order.
 * Activation through a soldier's OrderFxModule records its current health as a baseline, binds
 * health and death listeners, and plays the effect on that soldier. Deactivation or death unbinds
 * the listeners and releases the effect. Each hit adds to the soldier's total, which is divided by
 * the baseline and evaluated on the scaling curve to raise the effect's threshold.
 */
using Fentanor.AI.Core.Msa;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.UnityComponent.FX;
using System.Collections.Generic;
using UnityEngine;

namespace CyneTor.View {
    public sealed class FocusOrderView : SF_AbstractFxView {
        private static FxEnum ORDER_FOCUSED_IMPACT_01 = FxEnum.ORDER_FOCUSED_IMPACT_01;

        /// <summary>
        /// Baseline health and running damage per soldier, keyed by soldier id.
        /// </summary>
        private Dictionary<uint, ScalingData> _agentIdToScalingData = new Dictionary<uint, ScalingData>();

        [SerializeField]
        private AnimationCurve _scalingCurve = new AnimationCurve();

        protected override void OnDestroy() {
            base.OnDestroy();

            AgentSet soldierAgents = GetSoldiers();
            if(soldierAgents != null) {
                foreach(Agent soldierAgent in soldierAgents) {
                    OrderFxModule orderFxModule = soldierAgent.GetModule<OrderFxModule>();
                    if(orderFxModule != null && orderFxModule.focusedActivated.HasCallback(OnFocusedActivated)) {
                        orderFxModule.focusedActivated.Unbind(OnFocusedActivated);
                    }

                    HealthModule healthModule = soldierAgent.GetModule<HealthModule>();
                    if(healthModule != null) {
                        if(healthModule.healthChanged.HasCallback(OnHealthChanged)) {
                            healthModule.healthChanged.Unbind(OnHealthChanged);
                        }

                        if(healthModule.killed.HasCallback(OnKilled)) {
                            healthModule.killed.Unbind(OnKilled);
                        }
                    }
                }
            }
        }

        protected override void OnBattleReady() {
            // Clearing here drops the previous wave's totals before the listeners are bound again.
            _agentIdToScalingData.Clear();
            AgentSet soldierAgents = GetSoldiers();
            foreach(Agent soldierAgent in soldierAgents) {
                OrderFxModule orderFxModule = soldierAgent.GetModule<OrderFxModule>();
                orderFxModule.focusedActivated.Bind(OnFocusedActivated);
            }
        }

        protected override void OnBattleEnded() {
            ReleaseFxBehaviour(ORDER_FOCUSED_IMPACT_01);
        }

        private void OnFocusedActivated(OrderFxModule orderFxModule, bool active) {
            HealthModule healthModule = orderFxModule.owner.GetModule<HealthModule>();
            if(healthModule != null) {
                if(active) {
                    // A re-activation reuses the existing entry but resets both fields, so the
                    // baseline is always the health at the latest activation.
                    ScalingData scalingData = _agentIdToScalingData.ContainsKey(orderFxModule.owner.id) ? _agentIdToScalingData[orderFxModule.owner.id] : new ScalingData();
                    scalingData.baseHp = healthModule.health;
                    scalingData.totalDamage = 0f;
                    if(!_agentIdToScalingData.ContainsKey(orderFxModule.owner.id)) {
                        _agentIdToScalingData.Add(orderFxModule.owner.id, scalingData);
                    } else {
                        _agentIdToScalingData[orderFxModule.owner.id] = scalingData;
                    }

                    healthModule.healthChanged.Bind(OnHealthChanged);
                    healthModule.killed.Bind(OnKilled);

                    PlayInGameFxBehaviour(ORDER_FOCUSED_IMPACT_01, owner: orderFxModule.owner);
                } else {
                    if(healthModule.healthChanged.HasCallback(OnHealthChanged)) {
                        healthModule.healthChanged.Unbind(OnHealthChanged);
                    }

                    if(healthModule.killed.HasCallback(OnKilled)) {
                        healthModule.killed.Unbind(OnKilled);
                    }

                    ReleaseFxBehaviour(ORDER_FOCUSED_IMPACT_01);
                }
            }
        }

        private void OnHealthChanged(HealthModule healthModule) {
            if(healthModule.lastDamageDelta < 0) {
                // The entry exists because OnFocusedActivated adds it before binding this
                // listener.
                ScalingData scalingData = _agentIdToScalingData[healthModule.owner.id];
                scalingData.totalDamage -= healthModule.lastDamageDelta;

                FocusImpactFxBehaviour focusImpactFxBehaviour = (FocusImpactFxBehaviour)_fxCollection.GetFxBehaviour(ORDER_FOCUSED_IMPACT_01);
                if(focusImpactFxBehaviour != null) {
                    // Fraction of the baseline lost since activation: a baseHp of 200 and 50 total
                    // damage give a curve input of 0.25. The chain below raises the threshold by
                    // at most one level per hit, up to 3.
                    float normalizedDamage = scalingData.totalDamage / scalingData.baseHp;
                    if(focusImpactFxBehaviour.focusThreshold < 1 && _scalingCurve.Evaluate(normalizedDamage) >= 1) {
                        focusImpactFxBehaviour.focusThreshold++;
                    } else if(focusImpactFxBehaviour.focusThreshold < 2 && _scalingCurve.Evaluate(normalizedDamage) >= 2) {
                        focusImpactFxBehaviour.focusThreshold++;
                    } else if(focusImpactFxBehaviour.focusThreshold < 3 && _scalingCurve.Evaluate(normalizedDamage) >= 3) {
                        focusImpactFxBehaviour.focusThreshold++;
                    }
                }

                // Stored last because ScalingData is a struct and the local variable is a copy.
                _agentIdToScalingData[healthModule.owner.id] = scalingData;
            }
        }

        private void OnKilled(HealthModule healthModule) {
            healthModule.healthChanged.Unbind(OnHealthChanged);
            healthModule.killed.Unbind(OnKilled);

            ReleaseFxBehaviour(ORDER_FOCUSED_IMPACT_01);
        }

        private struct ScalingData {
            public float baseHp;
            public float totalDamage;
        }

    }
}
