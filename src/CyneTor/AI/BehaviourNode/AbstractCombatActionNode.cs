/*
 * Base for combat actions that read their targets and amounts from node parameters at start and
 * apply the effect to every target in one call to Complete. Start calls RecoverParams, which fills
 * the target fields, either one shared amount or one amount per target, and a multiplier. Complete
 * then calls Apply, which hands each target and its amount to the abstract ApplyToAgent.
 * Subclasses add parameter slots by extending RecoverParams, and each decides in ApplyToAgent how
 * the stored _modifier is used.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using UnityEngine;
using Fentanor.AI.Core.Msa;
using CyneTor.Enum;
using CyneTor.Type;
using CyneTor.Helper;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.SymbolEnum;

namespace CyneTor.AI.BehaviourNode
{
    public abstract class AbstractCombatActionNode : AbstractGenericActionNode<StatModule, HealthModule, WeaponModule, BlackboardModule, StatusModule, ShieldModule>
    {
        protected Fentanor.AI.Core.Msa.AgentSet _agentSet;
        protected Agent _agent;
        /// <summary>
        /// Per-target amounts, filled only when parameter 1 is a stat symbol and the targets form
        /// an AgentSet; entry i belongs to the set member at index i.
        /// </summary>
        protected List<float> _deltaHealths;
        protected float _deltaHealth = float.MinValue;
        /// <summary>
        /// Multiplier from parameter 2, left at 1 when that slot holds no float; this class only
        /// stores it and subclasses apply it.
        /// </summary>
        protected float _modifier = 1f;

        protected abstract void ApplyToAgent(Agent agent, float deltaHealth);

        public override void Start()
        {
            this.RecoverParams();
        }

        public override Fentanor.AI.Core.Msa.Module.AbstractBehaviourNode Clone()
        {
            return null;
        }

        public override void Step()
        {
        }

        public override bool Complete()
        {
            this.Apply();
            return true;
        }

        protected virtual void RecoverParams()
        {
            // Parameter 0 holds either an AgentSet or a single Agent, and this call assigns only
            // one of _agentSet and _agent.
            if (this.HasData<Fentanor.AI.Core.Msa.AgentSet>(this.GetParametersSymbol(0)))
                this._agentSet = this.AccessData<Fentanor.AI.Core.Msa.AgentSet>(this.GetParametersSymbol(0));
            else
                this._agent = this.AccessData<Fentanor.AI.Core.Msa.Agent>(this.GetParametersSymbol(0));
            if (this.ParametersExist(1) && this.HasData<float>(this.GetParametersSymbol(1)))
                this._deltaHealth = this.AccessData<float>(this.GetParametersSymbol(1));
            else if (this.HasData<AbstractEnumSymbol>(this.GetParametersSymbol(1)))
            {
                // A stat symbol makes the amount a stat of the target itself: the enum's integer
                // value indexes that target's stat array.
                StatEnum currentEnum = (this.AccessData<AbstractEnumSymbol>(this.GetParametersSymbol(1)) as StatSymbolEnum).CurrentEnum;
                if (this._agentSet != null)
                {
                    this._deltaHealths = new List<float>();
                    int count = this._agentSet.Count;
                    for (int index = 0; index < count; ++index)
                    {
                        this.GetModuleFromAgent(this._agentSet[index], out StatModule module);
                        this._deltaHealths.Add(module.stat.stats[(int)currentEnum]);
                    }
                }
                else
                {
                    this.GetModuleFromAgent(this._agent, out StatModule module);
                    this._deltaHealth = module.stat.stats[(int)currentEnum];
                }
            }
            else
            {
                // With neither a float nor a stat symbol in slot 1, the amount comes from slot 30
                // of the acting agent's own stat array, not the target's.
                this.GetModuleFromAgent(this.currentAgent, out StatModule module);
                this._deltaHealth = module.stat.stats[30];
            }
            if (!this.ParametersExist(2) || !this.HasData<float>(this.GetParametersSymbol(2)))
                return;
            this._modifier = this.AccessData<float>(this.GetParametersSymbol(2));
        }

        protected virtual void Apply()
        {
            // Apply expects the set to still have the members and order it had when RecoverParams
            // built _deltaHealths.
            if (_agentSet != null)
            {
                int count = this._agentSet.Count;
                for (int index = 0; index < count; ++index)
                {
                    if (this._deltaHealths != null)
                        this.ApplyToAgent(this._agentSet[index], this._deltaHealths[index]);
                    else
                        this.ApplyToAgent(this._agentSet[index], this._deltaHealth);
                }
            }
            else
                this.ApplyToAgent(this._agent, this._deltaHealth);
        }
    }
}
