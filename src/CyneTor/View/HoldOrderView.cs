/*
 * Scales the hold-cover effect by the raw damage a soldier takes while under the hold order.
 * Activation through a soldier's OrderFxModule resets that soldier's total and binds its health
 * listener, and deactivation unbinds it. Each health change adds the raw damage, divides the total
 * by the average BLUE max health, and evaluates the result on the scaling curve to raise the
 * effect's threshold. This view neither plays nor releases the effect; it only updates one it
 * finds in the collection.
 */
using Fentanor.AI.Core.Msa;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.UnityComponent.FX;
using System.Collections.Generic;
using CyneTor.Type;
using UnityEngine;

namespace CyneTor.View {
    public sealed class HoldOrderView : SF_AbstractFxView {
        private static FxEnum ORDER_HOLD_COVER_DURATION = FxEnum.ORDER_HOLD_COVER_DURATION;

        private Dictionary<uint, ScalingData> _agentIdToScalingData = new Dictionary<uint, ScalingData>();

        /// <summary>
        /// Set to -1 until the first wave computes it, then kept unchanged for later waves.
        /// </summary>
        private float _blueTeamAverageHealth = -1f;

        [SerializeField]
        private AnimationCurve _scalingCurve = new AnimationCurve();

        protected override void OnDestroy() {
            base.OnDestroy();

            AgentSet soldierAgents = GetSoldiers();
            if(soldierAgents != null) {
                foreach(Agent soldierAgent in soldierAgents) {
                    OrderFxModule orderFxModule = soldierAgent.GetModule<OrderFxModule>();
                    if(orderFxModule != null && orderFxModule.holdActivated.HasCallback(OnHoldActivated)) {
                        orderFxModule.holdActivated.Unbind(OnHoldActivated);
                    }
                }
            }
        }

        protected override void OnBattleReady() {
            // Example: BLUE soldiers with max health 100, 120 and 140 give an average of 120.
            if(_battleModel.waveIndex == 0) {
                _blueTeamAverageHealth = 0f;
                AgentSet blueSoldierAgents = GetSoldiers(TeamHelper.BLUE);
                foreach(Agent blueSoldierAgent in blueSoldierAgents) {
                    _blueTeamAverageHealth += blueSoldierAgent.GetModule<HealthModule>().maxHealth;
                }

                _blueTeamAverageHealth /= blueSoldierAgents.Count;
            }

            _agentIdToScalingData.Clear();
            AgentSet soldierAgents = GetSoldiers();
            foreach(Agent soldierAgent in soldierAgents) {
                OrderFxModule orderFxModule = soldierAgent.GetModule<OrderFxModule>();
                orderFxModule.holdActivated.Bind(OnHoldActivated);
            }
        }

        protected override void OnBattleEnded() {
            //Do nothing
        }

        private void OnHoldActivated(OrderFxModule orderFxModule, bool active) {
            HealthModule healthModule = orderFxModule.owner.GetModule<HealthModule>();
            if(healthModule != null) {
                if(active) {
                    // Only a damage total is kept per soldier; each re-activation resets it to
                    // zero.
                    ScalingData scalingData = _agentIdToScalingData.ContainsKey(orderFxModule.owner.id) ? _agentIdToScalingData[orderFxModule.owner.id] : new ScalingData();
                    scalingData.totalDamage = 0f;
                    if(!_agentIdToScalingData.ContainsKey(orderFxModule.owner.id)) {
                        _agentIdToScalingData.Add(orderFxModule.owner.id, scalingData);
                    } else {
                        _agentIdToScalingData[orderFxModule.owner.id] = scalingData;
                    }

                    healthModule.healthChanged.Bind(OnHealthChanged);
                } else {
                    if(healthModule.healthChanged.HasCallback(OnHealthChanged)) {
                        healthModule.healthChanged.Unbind(OnHealthChanged);
                    }
                }
            }
        }

        private void OnHealthChanged(HealthModule healthModule) {
            // Requires a SoldierHealthModule. Every change adds lastRawDamage, with no check on
            // lastDamageDelta.
            ScalingData scalingData = _agentIdToScalingData[healthModule.owner.id];
            scalingData.totalDamage += ((SoldierHealthModule)healthModule).lastRawDamage;

            HoldCoverDurationFxBehaviour holdCoverDurationFxBehaviour = (HoldCoverDurationFxBehaviour)_fxCollection.GetFxBehaviour(ORDER_HOLD_COVER_DURATION);
            if(holdCoverDurationFxBehaviour != null) {
                // Example: 60 total raw damage over an average of 120 gives a curve input of 0.5.
                // The chain raises the threshold by at most one level per change, up to 3.
                float normalizedDamage = scalingData.totalDamage / _blueTeamAverageHealth;
                if(holdCoverDurationFxBehaviour.holdThreshold < 1 && _scalingCurve.Evaluate(normalizedDamage) >= 1) {
                    holdCoverDurationFxBehaviour.holdThreshold++;
                } else if(holdCoverDurationFxBehaviour.holdThreshold < 2 && _scalingCurve.Evaluate(normalizedDamage) >= 2) {
                    holdCoverDurationFxBehaviour.holdThreshold++;
                } else if(holdCoverDurationFxBehaviour.holdThreshold < 3 && _scalingCurve.Evaluate(normalizedDamage) >= 3) {
                    holdCoverDurationFxBehaviour.holdThreshold++;
                }
            }

            // Stored back because the struct local is a copy.
            _agentIdToScalingData[healthModule.owner.id] = scalingData;
        }

        private struct ScalingData {
            public float totalDamage;
        }

    }
}
