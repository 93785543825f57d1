/*
 * Deals damage to the combat base's targets, with critical hits and soldier-only bonuses added on
 * top. Start recovers the parameters, which may force a critical from slot 6, and then rolls for
 * one. A critical multiplies _modifier by the caster's crit bonus and switches the damage type to
 * its critical form. At apply time the amount is raised by conditional bonuses, negated, and sent
 * with the caster's stats that match the type, or queued as a health effect when a duration is
 * set.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.SymbolEnum;
using CyneTor.Type;
using UnityEngine;

namespace CyneTor.AI.BehaviourNode
{
    public class DamageActionNode : AbstractHealthChangeActionNode
    {
        private bool cannotRollCrit;

        public override Fentanor.AI.Core.Msa.Module.AbstractBehaviourNode Clone()
        {
            return new DamageActionNode();
        }

        public override void Start()
        {
            base.Start();
            // Rolling after RecoverParams lets a forced critical set a critical type first, so
            // RollCritical returns early and the bonus is not applied twice.
            RollCritical();
        }

        protected override void RecoverParams()
        {
            base.RecoverParams();
            // Slot 4 is read before slot 6, so a forced critical converts the configured damage
            // type rather than the default ABILITY.
            if (this.ParametersExist(4) && this.HasData<Fentanor.AI.Core.Msa.Module.Tag.AbstractEnumSymbol>(this.GetParametersSymbol(4)))
                this._damageType = (this.AccessData<Fentanor.AI.Core.Msa.Module.Tag.AbstractEnumSymbol>(this.GetParametersSymbol(4)) as DamageTypeSymbolEnum).CurrentEnum;
            if (this.ParametersExist(5) && this.HasData<bool>(this.GetParametersSymbol(5)))
                this.cannotRollCrit = this.AccessData<bool>(this.GetParametersSymbol(5));
            if (!this.ParametersExist(6) || !this.HasData<bool>(this.GetParametersSymbol(6)) || !this.AccessData<bool>(this.GetParametersSymbol(6)))
                return;
            ApplyCriticalEffect();
        }

        private void RollCritical()
        {
            // True damage never crits, and a type that is already critical, whether set by slot 4
            // or by a forced critical, is not rolled again.
            if (cannotRollCrit || _damageType == DamageTypeEnum.TRUE_DAMAGE || _damageType == DamageTypeEnum.NORMAL_CRITICAL || _damageType == DamageTypeEnum.ABILITY_CRITICAL)
                return;
            this.GetModuleFromAgent(this.currentAgent, out StatModule module);
            if (module == null || !module.RollCritical())
                return;
            this.ApplyCriticalEffect();
        }

        private void ApplyCriticalEffect()
        {
            this.GetModuleFromAgent(this.currentAgent, out StatModule statModule);
            if (statModule == null || this._damageType == DamageTypeEnum.TRUE_DAMAGE)
                return;
            // Example: a modifier of 1 with a crit bonus of 1.5 gives 1.5. Any type other than
            // NORMAL becomes ABILITY_CRITICAL.
            this._modifier *= statModule.stat.bsCritBonus;
            this._damageType = this._damageType == DamageTypeEnum.NORMAL ? DamageTypeEnum.NORMAL_CRITICAL : DamageTypeEnum.ABILITY_CRITICAL;
        }

        protected override void ModifyHealthToHealthModule(HealthModule targetHealthModule, Fentanor.AI.Core.Msa.Agent targetAgent, float deltaHealth)
        {
            this.GetModuleFromAgent(this.currentAgent, out StatModule statModule);
            this.GetModuleFromAgent(this.currentAgent, out WeaponModule weaponModule);
            this.ApplyConditionalDamages(ref deltaHealth, targetAgent);
            // Amounts here are positive damage and are negated for the health module, so 100
            // becomes -100.
            if (this._duration <= 0f)
            {
                // Normal hits also pass armor penetration, which is the weapon's value scaled by
                // the caster's bonus: 0.2 with a 0.5 bonus gives 0.2 × 1.5 = 0.3.
                if (this._damageType == DamageTypeEnum.NORMAL || this._damageType == DamageTypeEnum.NORMAL_CRITICAL)
                    targetHealthModule.DeltaHealth(-deltaHealth, this._damageType, this.currentAgent.id, this.currentAgent.team.name, this._isAoe, statModule.stat.bsDmg, weaponModule.weapon.armorPenetration * (1f + statModule.stat.weaponArmorPenetration));
                else if (this._damageType == DamageTypeEnum.ABILITY || this._damageType == DamageTypeEnum.ABILITY_CRITICAL)
                    targetHealthModule.DeltaHealth(-deltaHealth, this._damageType, this.currentAgent.id, this.currentAgent.team.name, this._isAoe, statModule.stat.bsSkillDmg);
                else
                    targetHealthModule.DeltaHealth(-deltaHealth, this._damageType, this.currentAgent.id, this.currentAgent.team.name, this._isAoe);
            }
            else
                targetHealthModule.AddHealthEffect(-deltaHealth, this._duration, this.currentAgent, this._damageType);
        }

        private void ApplyConditionalDamages(ref float damage, Fentanor.AI.Core.Msa.Agent targetAgent)
        {
            // Only a caster whose job is the soldier job gets the conditional bonuses.
            if (this.currentAgent.job.name != JobHelper.SOLDIER)
                return;
            this.GetModuleFromAgent(this.currentAgent, out StatModule module);
            this.ApplyDamageForAttackingLayerBuff(ref damage, targetAgent, module);
            // The two bonuses compound: 100 damage with a 0.25 layer bonus becomes 125, and a 0.2
            // crowd-control bonus then makes it 150.
            this.ApplyDamageToCrowdControlled(ref damage, targetAgent, module);
        }

        private void ApplyDamageForAttackingLayerBuff(
          ref float damage,
          Fentanor.AI.Core.Msa.Agent targetAgent,
          StatModule currentStatModule)
        {
            this.GetModuleFromAgent(targetAgent, out BlackboardModule module);
            SoldierConfig soldierConfig = module.data.Get<SoldierConfig>(BlackboardHelper.SOLDIER);
            // No bonus applies when the caster's layer percent is zero or when the target's
            // soldier config does not fit the caster's attacking layer mask.
            if (currentStatModule.stat.attackingLayerDamagePercent == 0f || !SoldierLayerHelper.IsSoldierFittingLayer(soldierConfig, (uint)currentStatModule.stat.attackingLayerMask))
                return;
            damage += damage * currentStatModule.stat.attackingLayerDamagePercent;
        }

        private void ApplyDamageToCrowdControlled(
          ref float damage,
          Fentanor.AI.Core.Msa.Agent targetAgent,
          StatModule currentStatModule)
        {
            this.GetModuleFromAgent(targetAgent, out StatusModule module);
            if (!module.isCrowdControlled)
                return;
            damage += damage * currentStatModule.stat.damageToCrowdControlledTarget;
        }
    }
}
