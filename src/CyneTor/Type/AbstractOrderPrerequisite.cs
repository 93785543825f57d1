/*
 * Watches two kinds of AI modules and drives the lock state of one entry in the orders model. The
 * abstract base fetches the battle and orders models once models are ready and keeps at most one
 * subscription to battle-state changes. That subscription is dropped, and orderIndex reset, when
 * the observer is detached or the battle exits. AgainOrderPrerequisite tracks the owner ids of
 * agents whose non-toggle ability has ended and whose cooldown has not yet ended. The first id
 * added calls Lock(orderIndex, false), and the list emptying calls Lock(orderIndex, true); it
 * empties through cooldown ends, kills, or a wave end.
 */
using Fentanor.AI.Core.Msa.Module;
using RenleTia;
using CyneTor.Enum;
using CyneTor.Model;

namespace CyneTor.Type
{
    public abstract class AbstractOrderPrerequisite<T1, T2> : AbstractObserver<T1, T2>, IContextAccessor where T1 : AbstractModule where T2 : AbstractModule
    {	
        protected BattleModel _battleModel;
        protected OrdersModel _ordersModel;
        /// <summary>
        /// int.MinValue means no order slot is assigned. The candidate handlers skip their Lock
        /// calls while it holds this value, and a detach or battle exit puts it back.
        /// </summary>
        public int orderIndex = int.MinValue;

        public override bool isMandatory
        {
            get { return false; }
        }

        protected AbstractOrderPrerequisite() {}

        public override void OnModelsReady()
        {
            _battleModel = this.GetModel<BattleModel>();
            _ordersModel = this.GetModel<OrdersModel>();
            
            // The HasCallback guard stops the handler from being bound twice when both this method
            // and OnAttachedChange(true) run. A double binding would run OnBattleStateChange twice
            // per change.
            if(!_battleModel.battleStateChanged.HasCallback(OnBattleStateChange))
            {
                _battleModel.battleStateChanged.Bind(OnBattleStateChange);
            }
        }

        /// <summary>
        /// Uses _battleModel, so OnModelsReady must have run before any attach change is reported.
        /// </summary>
        protected override void OnAttachedChange(bool value)
        {
            if(!value)
            {
                orderIndex = int.MinValue;
                if(_battleModel.battleStateChanged.HasCallback(OnBattleStateChange))
                {
                    _battleModel.battleStateChanged.Unbind(OnBattleStateChange);
                }
            }
            else if(!_battleModel.battleStateChanged.HasCallback(OnBattleStateChange))
            {
                _battleModel.battleStateChanged.Bind(OnBattleStateChange);
            }
        }

        /// <summary>
        /// EXIT is handled exactly like a detach: the battle-state handler is unbound and
        /// orderIndex is reset.
        /// </summary>
        protected virtual void OnBattleStateChange(BattleStateEnum state)
        {
            if(state == BattleStateEnum.EXIT)
            {
                OnAttachedChange(false);
            }
        }
    }

    public class AgainOrderPrerequisite : AbstractOrderPrerequisite<AiModule.AbilityModule, AiModule.HealthModule>, IContextAccessor
    {
        /// <summary>
        /// Owner ids of agents currently holding the order open. OnAbilityEnded checks Contains
        /// first, so an id appears at most once.
        /// </summary>
        private System.Collections.Generic.List<uint> _candidateIds = new System.Collections.Generic.List<uint>();

        public override bool isMandatory
        {
            get { return false; }
        }

        protected override void OnBattleStateChange(BattleStateEnum state)
        {
            // Runs the base EXIT handling before the wave-end check.
            base.OnBattleStateChange(state);
            // At a wave end, all candidates are dropped at once and the lock is applied. The Count
            // check means nothing is sent when no candidate was held.
            if(state == BattleStateEnum.END_WAVE && _candidateIds.Count > 0)
            {
                _candidateIds.Clear();
                _ordersModel.Lock(orderIndex, true);
            }
        }

        protected override void BindT1Signals(AiModule.AbilityModule module)
        {
            module.abilityCooldownEnded.Bind(OnAbilityCooldownEnded);
            module.abilityEnded.Bind(OnAbilityEnded);
        }

        private void OnAbilityEnded(AiModule.AbilityModule module, AbilityConfig config)
        {
            // Toggle abilities never count. An agent already listed is not added again, so a
            // second ability ending for the same agent leaves the count unchanged.
            if(_candidateIds.Contains(module.owner.id) || config.mode == AbilityModeEnum.TOGGLE)
            {
                return;
            }
            
            _candidateIds.Add(module.owner.id);
            // Only the step from zero to one candidate sends a lock change. For example, agents 7
            // then 9 finish abilities: [7] calls Lock(false), and [7, 9] sends nothing.
            if(_candidateIds.Count == 1 && orderIndex != int.MinValue)
            {
                _ordersModel.Lock(orderIndex, false);
            }
        }

        private void OnAbilityCooldownEnded(AiModule.AbilityModule module, AbilityConfig config)
        {
            // Example: with [7, 9], 9's cooldown ends and the list becomes [7] with no call. When
            // 7's cooldown ends, the list becomes [] and Lock(true) is called.
            int index = _candidateIds.IndexOf(module.owner.id);
            if(index < 0 || config.mode == AbilityModeEnum.TOGGLE)
            {
                return;
            }

            _candidateIds.RemoveAt(index);
            if(_candidateIds.Count == 0 && orderIndex != int.MinValue)
            {
                _ordersModel.Lock(orderIndex, true);
            }
        }

        protected override void UnbindT1Signals(AiModule.AbilityModule module)
        {
            module.abilityCooldownEnded.Unbind(OnAbilityCooldownEnded);
            module.abilityEnded.Unbind(OnAbilityEnded);
        }

        protected override void BindT2Signals(AiModule.HealthModule module)
        {
            module.killed.Bind(OnAgentKilled);
        }

        private void OnAgentKilled(AiModule.HealthModule module)
        {
            // A killed agent's id is removed the same way as when its cooldown ends, so the count
            // reaching zero still applies the lock.
            int index = _candidateIds.IndexOf(module.owner.id);
            if(index < 0)
            {
                return;
            }

            _candidateIds.RemoveAt(index);
            if(_candidateIds.Count == 0 && orderIndex != int.MinValue)
            {
                _ordersModel.Lock(orderIndex, true);
            }
        }

        protected override void UnbindT2Signals(AiModule.HealthModule module)
        {
            module.killed.Unbind(OnAgentKilled);
        }
    }
}
