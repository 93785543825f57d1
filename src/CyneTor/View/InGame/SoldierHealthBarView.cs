/*
 * Spawns a health bar prefab under this soldier view once an agent is assigned, and keeps the bar
 * in step with the agent's health and shield modules. SetAgent binds to environment pause and
 * resume, health changes and four shield events. It then builds the bar and initializes it with
 * max health, current health and boundaries parsed from a text asset. Each handler forwards its
 * change to the bar and does nothing when no bar exists, and OnDestroy unbinds every callback
 * still registered. Initialize must run before SetAgent, because SetAgent uses the asset service
 * that Initialize fetches.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using ZalroZa;
using RenleTia;
using CyneTor.AiModule;
using CyneTor.Helper;
using CyneTor.Parser;
using CyneTor.Type;
using CyneTor.UnityComponent.InGame;
using UnityEngine;

namespace CyneTor.View.InGame
{
	public class SoldierHealthBarView : AbstractSoldierView
	{
		[SerializeField]
		[Space]
		private GameObject _soldierHealthBarPrefab;
		/// <summary>
		/// Path of a text asset in the game data bundle; its text is parsed into the boundary list
		/// the bar is initialized with.
		/// </summary>
		[SerializeField]
		private string _boundariesConfigPath = string.Empty;
		private LoadAssetService _loadAssetService;

		private HealthModule _healthModule;
		private ShieldModule _shieldModule;
		private SoldierHealthBarBehaviour _healthBarBehaviour;

		public override void Initialize()
		{
			base.Initialize();

			_loadAssetService = AbstractContextAccessor.GetService<LoadAssetService>(this);
		}

		public override void SetAgent(Environment environment, Agent agent)
		{
			// Only the first non-null agent is taken: once _agent is set, later calls are ignored,
			// so the events are bound and the bar is built only once.
			if (agent != null && _agent == null)
			{
				_environment = environment;
				_agent = agent;

				_environment.paused.Bind(OnEnvironmentPaused);
				_environment.resumed.Bind(OnEnvironmentResumed);

				_healthModule = _agent.GetModule<HealthModule>();
				_healthModule.healthChanged.Bind(OnHealthChanged);

				GameObject soldierHealthBar = Instantiate(_soldierHealthBarPrefab, transform);
				_healthBarBehaviour = soldierHealthBar.GetComponent<SoldierHealthBarBehaviour>();
				TextAsset boundariesConfig = _loadAssetService.LoadTextAsset(AssetBundlesHelper.GAMEDATA_ASSETS, _boundariesConfigPath);
				List<Boundary> boundaries;
				BoundaryParser.Parse(boundariesConfig.text, out boundaries);
				// Boundaries are parsed before Init so the bar gets them together with its
				// starting health values.
				_healthBarBehaviour.Init(_healthModule.maxHealth, _healthModule.health, boundaries);
				// A blue team agent gets the bar's color, and an agent of any other team gets its
				// alternate color.
				_healthBarBehaviour.baseColor = _agent.team.name == TeamHelper.BLUE ? _healthBarBehaviour.color : _healthBarBehaviour.alternateColor;

				_shieldModule = _agent.GetModule<ShieldModule>();
				_shieldModule.shieldAdded.Bind(OnShieldAdded);
				_shieldModule.shieldChanged.Bind(OnShieldChanged);
				_shieldModule.broken.Bind(OnShieldBroken);
				_shieldModule.vanished.Bind(OnShieldVanished);
			}
		}

		private void OnDestroy()
		{
			// Each Unbind is guarded by HasCallback, so destroying a view that never received an
			// agent, or whose callbacks are already gone, skips that step.
			if (_environment != null)
			{
				if (_environment.paused.HasCallback(OnEnvironmentPaused))
				{
					_environment.paused.Unbind(OnEnvironmentPaused);
				}

				if (_environment.resumed.HasCallback(OnEnvironmentResumed))
				{
					_environment.resumed.Unbind(OnEnvironmentResumed);
				}
			}

			if (_healthModule != null)
			{
				if (_healthModule.healthChanged.HasCallback(OnHealthChanged))
				{
					_healthModule.healthChanged.Unbind(OnHealthChanged);
				}
			}

			if (_shieldModule != null)
			{
				if (_shieldModule.shieldAdded.HasCallback(OnShieldAdded))
				{
					_shieldModule.shieldAdded.Unbind(OnShieldAdded);
				}

				if (_shieldModule.shieldChanged.HasCallback(OnShieldChanged))
				{
					_shieldModule.shieldChanged.Unbind(OnShieldChanged);
				}

				if (_shieldModule.broken.HasCallback(OnShieldBroken))
				{
					_shieldModule.broken.Unbind(OnShieldBroken);
				}

				if (_shieldModule.vanished.HasCallback(OnShieldVanished))
				{
					_shieldModule.vanished.Unbind(OnShieldVanished);
				}
			}
		}

		private void OnEnvironmentPaused(Environment environment)
		{
			if (_healthBarBehaviour != null)
			{
				_healthBarBehaviour.isPaused = true;
			}
		}

		private void OnEnvironmentResumed(Environment environment)
		{
			if (_healthBarBehaviour != null)
			{
				_healthBarBehaviour.isPaused = false;
			}
		}

		private void OnHealthChanged(HealthModule healthModule)
		{
			// The sign of lastDamageDelta picks the call: -30 becomes Damage(30), +15 becomes
			// Heal(15), and 0 does nothing.
			if (_healthModule.lastDamageDelta < 0)
			{
				if (_healthBarBehaviour != null)
				{
					_healthBarBehaviour.Damage(-_healthModule.lastDamageDelta);
				}
			}
			else if (_healthModule.lastDamageDelta > 0)
			{
				if (_healthBarBehaviour != null)
				{
					_healthBarBehaviour.Heal(_healthModule.lastDamageDelta);
				}
			}
		}

		private void OnShieldAdded(ShieldModule shieldModule, Shield shield)
		{
			if (_healthBarBehaviour != null)
			{
				_healthBarBehaviour.Shield(shield.currentValue);
			}
		}

		private void OnShieldChanged(ShieldModule shieldModule, float delta)
		{
			if (_healthBarBehaviour != null)
			{
				// The delta is negated before it reaches Damage, so a delta of -20 is passed as
				// Damage(20).
				_healthBarBehaviour.Damage(-delta);
			}
		}

		private void OnShieldBroken(ShieldModule shieldModule, float delta)
		{
			if (_healthBarBehaviour != null)
			{
				_healthBarBehaviour.ClearShield();
			}
		}

		private void OnShieldVanished(ShieldModule shieldModule, Shield shield)
		{
			if (_healthBarBehaviour != null)
			{
				// If shield is still left after one shield vanishes, the vanished shield's value
				// is passed negated to Shield; if none is left, the shield display is cleared.
				if (_shieldModule.shield > 0)
				{
					_healthBarBehaviour.Shield(-shield.currentValue);
				}
				else
				{
					_healthBarBehaviour.ClearShield();
				}
			}
		}
	}
}
