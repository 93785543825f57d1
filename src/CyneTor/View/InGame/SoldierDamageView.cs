/*
 * Shows damage numbers and feedback text above one soldier. SetAgent is one-shot like the other
 * soldier views: it creates the damage prefab and binds to the agent's health changes and feedback
 * text. Healing is skipped. Zero damage with nothing absorbed, from an enemy, shows the blocked
 * text. Otherwise a number appears only for ability damage, or for damage from a source tagged
 * burst or fire support.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.UnityComponent.InGame;
using UnityEngine;

namespace CyneTor.View.InGame
{
	public class SoldierDamageView : AbstractSoldierView
	{
		[SerializeField] private GameObject _damagePrefab;

		private FeedbackModule _feedbackModule;
		private HealthModule _healthModule;
		private SoldierDamageBehaviour _damageBehaviour;
		private readonly string BLOCKED_TEXT = "Blocked";
		
		
		public override void SetAgent(Fentanor.AI.Core.Msa.Environment environment, Agent agent)
		{
			if (agent != null && _agent == null)
			{
				_environment = environment;
				_agent = agent;
	
				GameObject damage = Instantiate(_damagePrefab, transform);
                _damageBehaviour = damage.GetComponent<SoldierDamageBehaviour>();
				
				_healthModule = _agent.GetModule<HealthModule>();
				_healthModule.healthChanged.Bind(OnHealthChanged);
                
                _feedbackModule = _agent.GetModule<FeedbackModule>();
                _feedbackModule.textChanged.Bind(OnTextChanged);
			}
		}
		
		
		private void OnDestroy()
		{
			if (_healthModule != null && _healthModule.healthChanged.HasCallback(OnHealthChanged)) {
				_healthModule.healthChanged.Unbind(OnHealthChanged);
			}
            
            if (_feedbackModule != null && _feedbackModule.textChanged.HasCallback(OnTextChanged)) {
                _feedbackModule.textChanged.Unbind(OnTextChanged);
            }
		}


		private void OnHealthChanged(HealthModule healthModule)
		{
			if (_damageBehaviour == null)
			{
				return;
			}
			
			
			if (_healthModule.lastDamageDelta > 0) // healing
			{
				return;
			}
			
			Agent source = _environment.GetAgentById(_healthModule.lastOriginAgentId);

			// The cast requires the health module to be a SoldierHealthModule, and it runs only
			// when the delta's magnitude is below Epsilon. With delta 0, nothing absorbed and a
			// source on another team, the blocked text appears; a null or same-team source falls
			// through and shows 0 only for ability damage.
			if (-_healthModule.lastDamageDelta < Mathf.Epsilon && (((SoldierHealthModule) this._healthModule).lastAbsorbedDamage < Mathf.Epsilon) && source != null && source.team != this._healthModule.owner.team)
			{
				OnTextChanged(BLOCKED_TEXT);
			}
			else
			{
				bool isShootingDamage = _healthModule.lastDamageType == DamageTypeEnum.ABILITY;
				if (!isShootingDamage)
				{
					ArchetypeModule archetypeModule = source != null ? source.GetModule<ArchetypeModule>() : null;
					if (archetypeModule != null)
					{
						isShootingDamage = archetypeModule.HasTag(TagHelper.BURST) || archetypeModule.HasTag(TagHelper.FIRESUPPORT);
					}
				}

				if (isShootingDamage)
				{
					// A delta of -12.7 shows 12, since the int cast truncates.
					_damageBehaviour.SetSoldierDamage((int)Mathf.Abs(_healthModule.lastDamageDelta));
				}
			}
		}


        private void OnTextChanged(string content)
        {
			if (_damageBehaviour != null)
			{
                _damageBehaviour.SetSoldierText(content);
            }
        }
	}
}
