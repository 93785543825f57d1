/*
 * Turns the combat base into a health change. Each target's amount is scaled by _modifier and sent
 * to that target's HealthModule, either at once or as an effect spread over the duration read from
 * parameter slot 3.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.AiModule;
using CyneTor.Enum;
using UnityEngine;

namespace CyneTor.AI.BehaviourNode
{
    public abstract class AbstractHealthChangeActionNode : AbstractCombatActionNode
    {
        protected float _duration;
        protected bool _isAoe;
        protected DamageTypeEnum _damageType = DamageTypeEnum.ABILITY;

        protected override void RecoverParams()
        {
            base.RecoverParams();
            if (!this.ParametersExist(3) || !this.HasData<float>(this.GetParametersSymbol(3)))
                return;
            this._duration = this.AccessData<float>(this.GetParametersSymbol(3));
        }

        protected override void Apply()
        {
            // Marks the change as area-of-effect whenever the targets came from an AgentSet, and
            // does so before the base loop runs.
            _isAoe = this._agentSet != null;
            base.Apply();
        }

        protected override void ApplyToAgent(Fentanor.AI.Core.Msa.Agent targetAgent, float deltaHealth)
        {
            if (targetAgent == null)
            {
                Debug.LogWarning((object)"Target should not be null.");
            }
            else
            {
                // Example: an amount of 40 with a modifier of 1.5 becomes 60 before it reaches the
                // health module.
                deltaHealth *= this._modifier;
                this.GetModuleFromAgent(targetAgent, out HealthModule module);
                if (module == null)
                    Debug.LogWarning((object)"Target health module should not be null.");
                else
                    this.ModifyHealthToHealthModule(module, targetAgent, deltaHealth);
            }
        }

        protected virtual void ModifyHealthToHealthModule(
          HealthModule targetHealthModule,
          Fentanor.AI.Core.Msa.Agent agent,
          float deltaHealth)
        {
            // A duration of zero or less, which is the default when slot 3 holds no float, applies
            // the change at once and passes the acting agent's id and team name.
            if (this._duration <= 0f)
            {
                targetHealthModule.DeltaHealth(deltaHealth, this._damageType, this.currentAgent.id, this.currentAgent.team.name, false);
            }
            else
            {
                targetHealthModule.AddHealthEffect(deltaHealth, this._duration, this.currentAgent, this._damageType);
            }
        }
    }
}
