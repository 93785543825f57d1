/*
 * Computes a soldier's health changes by running raw damage through a fixed chain of modifiers.
 * The chain covers the heal bonus, credit of deployed units to their parent, damage reflection,
 * armor or skill-armor formulas, cover, flat and area reductions, and finally the owner's
 * ShieldModule. The result is clamped into the health range. Initialize finds the StatModule now,
 * or waits for moduleAdded if it is not there yet. StatModule, ShieldModule and FamilyModule
 * lookups are cached per agent id in dictionaries. A single DamageReflection effect can be active
 * at a time; its start, reflect and end are exposed as signals.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using System.Collections.Generic;
using CyneTor.Enum;
using System;
using UnityEngine;
using System.Linq;
using CyneTor.Type;
using Signal;
using CyneTor.Helper;

namespace CyneTor.AiModule
{
    public class SoldierHealthModule : HealthModule
    {
        #region Field Public
        /// <summary>
        /// Must hold every ConstantIdHelper key the two reduction formulas read.
        /// </summary>
        public Dictionary<uint, float> constants;
        #endregion

        #region Field Private
        private StatModule _statModule;
        /// <summary>
        /// Null when no reflection is active; only AddDamageReflection creates one and
        /// OnDamageReflectionEnded clears it.
        /// </summary>
        private DamageReflection _damageReflection;

        //Privately cached values shared by root agent and the given agent
        private Dictionary<uint, StatModule> _agentIdToStatModule = new Dictionary<uint, StatModule>();
        private Dictionary<uint, ShieldModule> _agentIdToShieldModule = new Dictionary<uint, ShieldModule>();
        private Dictionary<uint, FamilyModule> _agentIdToFamilyModule = new Dictionary<uint, FamilyModule>();
        /// <summary>
        /// Shield absorption of the last damage hit, stored as a positive amount.
        /// </summary>
        private float _lastAbsorbedDamage;
        /// <summary>
        /// Positive size of the last incoming hit before any reduction; 0 for heals.
        /// </summary>
        private float _lastRawDamage;
        #endregion

        #region Shortcut
        protected Signal<HealthModule> _damageReflectionStarted = new Signal<HealthModule>();
        public Signal<HealthModule> damageReflectionStarted { get { return _damageReflectionStarted; } }

        protected Signal<HealthModule> _damageReflectionEnded = new Signal<HealthModule>();
        public Signal<HealthModule> damageReflectionEnded { get { return _damageReflectionEnded; } }

        protected Signal<HealthModule, Agent> _damageReflected = new Signal<HealthModule, Agent>();
        public Signal<HealthModule, Agent> damageReflected { get { return _damageReflected; } }

        public float lastAbsorbedDamage
        {
            get{ return _lastAbsorbedDamage; }
        }
        public float lastRawDamage
        {
            get { return _lastRawDamage; }
        }

        #endregion
        #region Constructor
        public SoldierHealthModule(float health, Dictionary<uint, float> consts) : base(health)
        {
            constants = consts;
        }
        #endregion

        #region Inheritance

        public override void Initialize(global::Fentanor.AI.Core.Msa.Environment environment)
        {
            base.Initialize(environment);
            
            _statModule = _owner.GetModule<StatModule>();

            //Handle creation of statemodule's dependency
            if (_statModule == null)
            {
                // The handler unbinds itself after the first StatModule appears. DeltaHealth reads
                // _statModule without a null check, so a health change before that point throws.
                _owner.moduleAdded.Bind(ModuleAddedHandler);
            }
            else
            {
                _agentIdToStatModule[base.owner.id] = _statModule;
            }
        }

        /// <summary>
        /// An active reflection is ended before the signals are disposed, so its pending damage is
        /// applied and damageReflectionEnded can still reach listeners.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            if(_damageReflection != null)
            {
                OnDamageReflectionEnded(_damageReflection);
            }

            _damageReflectionStarted.Dispose();
            _damageReflectionEnded.Dispose();
            _damageReflected.Dispose();
        }

        #endregion
        #region Event Handler
        private void ModuleAddedHandler(Agent agent, AbstractModule module)
        {
            if (module is StatModule)
            {
                _statModule = module as StatModule;

                _agentIdToStatModule[agent.id] = _statModule;
                _owner.moduleAdded.Unbind(ModuleAddedHandler);
            }
        }
        #endregion

        #region Behaviour
        public override void DeltaHealth(float deltaHealth, DamageTypeEnum damageTypeEnum, uint originAgentId, string originAgentTeamName, bool isAoe, params object[] parameters)
        {
            _lastDamageType = damageTypeEnum;

            _lastRawOriginAgentId = originAgentId;
            // The raw origin is kept separately because _lastOriginAgentId may be moved to the
            // parent of a deployed unit below.
            _lastOriginAgentId = originAgentId;
            _lastOriginTeamName = originAgentTeamName;

            // Example: a delta of -100 stores 100, while a heal of +30 stores 0.
            _lastRawDamage = -Mathf.Min(0, deltaHealth);
            //Handle Deployed edge case
            Agent originAgent = base.owner.environment.GetAgentById(originAgentId);
            // Damage from a DEPLOYED agent is credited to its family parent, unless the parentId
            // is uint.MaxValue, which is treated as having no parent.
            if(originAgent != null && originAgent.job != null && originAgent.job.name == JobHelper.DEPLOYED)
            {
                FamilyModule originFamilyModule = this.GetModuleFromAgent(originAgent, _agentIdToFamilyModule);
                if (originFamilyModule != null && originFamilyModule.parentId != uint.MaxValue)
                {
                    _lastOriginAgentId = originFamilyModule.parentId;
                }
            }
            

            // The branches are exclusive and ordered. A heal is only boosted, true damage is only
            // cut by damageReduction capped at 1, and all other negative deltas run the full chain
            // below. True damage therefore skips reflection, armor, cover and shields.
            if (deltaHealth > 0)//Heals
            {
                deltaHealth += deltaHealth * _statModule.stat.healReceived;
            }
            else if(damageTypeEnum == DamageTypeEnum.TRUE_DAMAGE)
            {
                deltaHealth -= deltaHealth * (Mathf.Min(_statModule.stat.damageReduction, 1));//we enforce the fact that we can really protect yourself against it.
            }
            else if (deltaHealth < 0)//any damages
            {
                //Canalyze any damage reflection to the damage on the target
                if(_damageReflection != null && originAgent != null && (originAgent.job == null || originAgent.job.name != JobHelper.DEPLOYED))
                {
                    float reflectDamage = deltaHealth * _damageReflection.percentage;
                    deltaHealth -= reflectDamage;
                    _damageReflection.AddDamageReflected(originAgent, reflectDamage);
                    damageReflected.Execute(this, originAgent);
                }

                // Normal damage needs parameters[0] and parameters[1], and ability damage needs
                // parameters[0]; each must be a boxed float, or the casts in the formulas throw.
                if(damageTypeEnum == DamageTypeEnum.NORMAL_DAMAGE || damageTypeEnum == DamageTypeEnum.NORMAL_CRITICAL)
                {
                    float normalDamageReduction = GetNormalDamageReduction(_statModule, parameters[0], parameters[1]);
                    deltaHealth -= deltaHealth * normalDamageReduction;
                }
                else if (damageTypeEnum == DamageTypeEnum.ABILITY)
                {
                    float skillDamageReduction = GetSkillDamageReduction(_statModule, parameters[0]);
                    deltaHealth -= deltaHealth * skillDamageReduction;
                }

                // Each step multiplies the remaining damage by (1 - reduction). Example: -80 after
                // a 0.25 armor reduction becomes -60, cover at 0.5 makes it -30, and a
                // damageReduction of 0.1 makes it -27.
                if (_statModule.coverBuffActivated)
                {
                    deltaHealth -= deltaHealth * Mathf.Clamp(_statModule.stat.coverResistance, 0, 1);
                }

                deltaHealth -= deltaHealth * Mathf.Min(_statModule.stat.damageReduction, 1);//we enforce the fact that we can really protect yourself against it.

                if (isAoe)
                    deltaHealth -= deltaHealth * Mathf.Min(_statModule.stat.aoeDamageReduction, 1);//we enforce the fact that we can really protect yourself against it.


                #region Shield
                float previousdamage = deltaHealth;
                // Requires a ShieldModule on the owner; the cached lookup is used without a null
                // check.
                ShieldModule shieldModule = this.GetModuleFromAgent(owner, _agentIdToShieldModule);
                shieldModule.AbsorbDeltaDamage(ref deltaHealth);
                // Example: -27 fully absorbed leaves deltaHealth 0, so _lastAbsorbedDamage is 27.
                _lastAbsorbedDamage = deltaHealth - previousdamage;
                
                #endregion
            }

            float previousHealth = _health;
            _health = Mathf.Clamp(_health + deltaHealth, 0, _maxHealth);
            // _lastDamageDelta is the change actually applied after clamping, so overkill or
            // overheal is not included.
            _lastDamageDelta = _health - previousHealth;

           

            _healthChanged.Execute(this);
        }
        #endregion

        #region Healthformula
        /// <summary>
        /// The left term is log10(bsArmor / first parameter), floored at 0, raised to
        /// ARMOR_EFFECT_SCALER and divided by 2 to that power, then scaled by the second parameter
        /// through AP_MOD_LEFT. The right term is (armor + level) against twice the summed maxima,
        /// scaled through AP_MOD_RIGHT. Example: armor 100, first parameter 10, scaler 2 and second
        /// parameter 0 give 0.25 * 0.5 = 0.125. Level 20 with maxima 200 and 40 gives 120 / 480 =
        /// 0.25, for a total of 0.375.
        /// </summary>
        private float GetNormalDamageReduction(StatModule targetedSoldierStatModule, params object[] parameters)
        {
            //log part
            float damageFromArmor = Mathf.Log(targetedSoldierStatModule.stat.bsArmor / ((float)parameters[0]), 10);
            damageFromArmor = Mathf.Max(0,damageFromArmor);
            damageFromArmor = Mathf.Pow(damageFromArmor, constants[ConstantIdHelper.ARMOR_EFFECT_SCALER]);
            damageFromArmor /= Mathf.Pow(2, constants[ConstantIdHelper.ARMOR_EFFECT_SCALER]);
            float armorFormulaMultiplierLeft = (1 - (float) parameters[1]* constants[ConstantIdHelper.AP_MOD_LEFT])*0.5f;

            //ratio part
            //resistance
            var armorLevelSum = targetedSoldierStatModule.stat.bsArmor+ targetedSoldierStatModule.soldierProgression.soldierLevel;
            var armorLevelMaxSum = constants[ConstantIdHelper.ARMOR_MAX] + constants[ConstantIdHelper.PLAYER_MAX_LEVEL];
            var armorratio = armorLevelSum / (armorLevelMaxSum* 2f);
            //accuracy
            float armorFormulaMultiplierRight = 1 - (float)parameters[1] * constants[ConstantIdHelper.AP_MOD_RIGHT];

            //final crasy formula
            float resistance = damageFromArmor * armorFormulaMultiplierLeft
                + armorratio * armorFormulaMultiplierRight;
            return resistance;
        }

        /// <summary>
        /// Same shape as the normal formula, but it uses bsSkillArmor, RESISTENCE_EFFECT_SCALER and
        /// SKILL_ARMOR_MAX, and has a fixed 0.5 on the log term and no second-parameter terms.
        /// </summary>
        public float GetSkillDamageReduction(StatModule targetedSoldier, params object[] parameters)
        {
            return
              (Mathf.Pow(Mathf.Max(Mathf.Log(targetedSoldier.stat.bsSkillArmor/((float)parameters[0]), 10),0)
                    , constants[ConstantIdHelper.RESISTENCE_EFFECT_SCALER]) /Mathf.Pow(2, constants[ConstantIdHelper.RESISTENCE_EFFECT_SCALER])) * 0.5f
                    + ((targetedSoldier.stat.bsSkillArmor + targetedSoldier.soldierProgression.soldierLevel) / ((constants[ConstantIdHelper.SKILL_ARMOR_MAX] + constants[ConstantIdHelper.PLAYER_MAX_LEVEL])*2f));
        }
        #endregion

        #region DamageReflection
        /// <summary>
        /// Any running reflection is ended first, applying its stored damage, so only one effect is
        /// ever active.
        /// </summary>
        public void AddDamageReflection(float duration, float reflectionPercentage)
        {
            if (_damageReflection != null)
            {
                OnDamageReflectionEnded(_damageReflection);
            }
            _damageReflection = new DamageReflection(base.owner, duration, reflectionPercentage);
            _damageReflection.ended.Bind(OnDamageReflectionEnded);

            damageReflectionStarted.Execute(this);
        }
        public void StopDamageReflection()
        {
            OnDamageReflectionEnded(_damageReflection);
        }

        /// <summary>
        /// Called by the effect's own ended event, by StopDamageReflection, by Reset and by a
        /// replacement. Each path force-applies the accumulated reflected damage before disposing
        /// the effect.
        /// </summary>
        private void OnDamageReflectionEnded(AbstractOverTimeEffect effect)
        {
            _damageReflection.ForceApplyDamage();
            _damageReflection.Dispose();
            _damageReflection = null;

            damageReflectionEnded.Execute(this);
        }
        #endregion

        #region Utils
        /// <summary>
        /// The first lookup for an agent id is kept, null included, so later calls for that id do
        /// not query the agent again.
        /// </summary>
        private T GetModuleFromAgent<T>(Agent target, Dictionary<uint, T> dictionary)
                where T : AbstractModule
        {
            if (!dictionary.ContainsKey(target.id))
            {
                dictionary[target.id] = target.GetModule<T>();
            }

            return dictionary[target.id];
        }
        #endregion
    }
}
