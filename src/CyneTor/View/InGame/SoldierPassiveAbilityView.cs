/*
 * Shows a passive ability icon over a soldier when the agent's ability module reports that a
 * passive ability has started. SetAgent spawns the behaviour from the prefab in an inactive state
 * and binds pause, resume and ability-started events. The start handler loads an icon sprite only
 * when its path differs from the last one, releases the previous path with DoneWith, and then
 * plays the behaviour. OnDestroy releases the last loaded path and unbinds whatever is still
 * bound.
 */
using Fentanor.AI.Core.Msa;
using ZalroZa;
using RenleTia;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Type;
using CyneTor.UnityComponent.InGame;
using UnityEngine;

namespace CyneTor.View.InGame
{
    public class SoldierPassiveAbilityView : AbstractSoldierView
	{
		[SerializeField]
		private GameObject _passiveAbilityPrefab;
		private LoadAssetService _loadAssetService;

		private AbilityModule _abilityModule;

		private SoldierPassiveAbilityBehaviour _passiveAbilityBehaviour;

		/// <summary>
		/// Path of the sprite currently held from the asset service. It is null until the first
		/// passive start, and it is released when replaced or when the view is destroyed.
		/// </summary>
		private string _previousAbilitySpritePath;

		public override void Initialize()
		{
			_loadAssetService = AbstractContextAccessor.GetService<LoadAssetService>(this);
		}

        public override void SetAgent(Environment environment, Agent agent)
        {
			// Only the first non-null agent is accepted, so bindings and the spawned behaviour are
			// created once.
			if (agent != null && _agent == null)
			{
				_environment = environment;
				_agent = agent;

				_environment.paused.Bind(OnEnvironmentPaused);
				_environment.resumed.Bind(OnEnvironmentResumed);

				GameObject passiveAbility = Instantiate(_passiveAbilityPrefab, transform);
				_passiveAbilityBehaviour = passiveAbility.GetComponent<SoldierPassiveAbilityBehaviour>();
				_passiveAbilityBehaviour.SetActive(false);

				_abilityModule = _agent.GetModule<AbilityModule>();
				_abilityModule.abilityStarted.Bind(OnAbilityStarted);
			}
        }

		private void OnDestroy()
		{
			if (_loadAssetService != null && !string.IsNullOrEmpty(_previousAbilitySpritePath))
			{
				_loadAssetService.DoneWith(_previousAbilitySpritePath);
			}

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

			if (_abilityModule != null)
			{
				if (_abilityModule.abilityStarted.HasCallback(OnAbilityStarted))
				{
					_abilityModule.abilityStarted.Unbind(OnAbilityStarted);
				}
			}
		}

		private void OnEnvironmentPaused(Environment environment)
		{
			if (_passiveAbilityBehaviour != null)
			{
				_passiveAbilityBehaviour.Pause();
			}
		}

		private void OnEnvironmentResumed(Environment environment)
		{
			if (_passiveAbilityBehaviour != null)
			{
				_passiveAbilityBehaviour.Resume();
			}
		}

		private void OnAbilityStarted(AbilityModule abilityModule, AbilityConfig abilityConfig)
		{
			// Abilities of any mode other than passive are ignored.
			if (abilityConfig.mode == AbilityModeEnum.PASSIVE)
			{
				if (_passiveAbilityBehaviour == null)
				{
					return;
				}

				// If the same path comes twice, the second start replays without loading; a new
				// path loads the new sprite and then releases the old one.
				if (_previousAbilitySpritePath != abilityConfig.spritePath)
				{
					Sprite icon = _loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, abilityConfig.spritePath) as Sprite;
					_passiveAbilityBehaviour.SetIcon(icon);

					if (!string.IsNullOrEmpty(_previousAbilitySpritePath))
					{
						_loadAssetService.DoneWith(_previousAbilitySpritePath);
					}

					_previousAbilitySpritePath = abilityConfig.spritePath;
				}

				_passiveAbilityBehaviour.Play();
			}
		}
	}
}
