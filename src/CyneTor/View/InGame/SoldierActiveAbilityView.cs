/*
 * Drives a soldier's ability channel bar and cooldown gauge from the agent's ability module
 * events. SetAgent runs once per view: it creates both prefabs as hidden children, hooks
 * environment pause and resume to both of them, and binds the ability callbacks, with the cooldown
 * callbacks bound only for the blue team. Initialize must run before a channel starts, because the
 * start handler loads the ability icon through the asset service. The last loaded sprite path is
 * shared state: it is released when it is replaced, and again in OnDestroy, which also unbinds
 * every callback still registered.
 */
using Fentanor.AI.Core.Msa;
using ZalroZa;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Type;
using CyneTor.UnityComponent.InGame;
using UnityEngine;

namespace CyneTor.View.InGame
{
	public class SoldierActiveAbilityView : AbstractSoldierView
	{
		[SerializeField] private GameObject _soldierAbilityChannelPrefab;
		[SerializeField] private GameObject _soldierAbilityGaugePrefab;
		
		private LoadAssetService _loadAssetService;
		private AiModule.AbilityModule _abilityModule;
		private SoldierAbilityChannelBehaviour _abilityChannelBehaviour;
		private SoldierAbilityGaugeBehaviour _abilityGaugeBehaviour;
		/// <summary>
		/// Path of the icon currently held from the asset service. It is empty until the first
		/// channel, and at most one path is held at a time, so each load is matched by one
		/// DoneWith.
		/// </summary>
		private string _previousAbilitySpritePath;
		
		
		public override void Initialize()
		{
			_loadAssetService = GetService<LoadAssetService>();
		}


		/// <summary>
		/// The guard makes this one-shot: a null agent, or any call after an agent is stored, does
		/// nothing. The canvases view calls this on every soldier view under it, and only
		/// unassigned views pick up the new agent.
		/// </summary>
		public override void SetAgent(Fentanor.AI.Core.Msa.Environment environment, Agent agent)
		{
			if (agent != null && _agent == null)
			{
				_environment = environment;
				_agent = agent;
				
				GameObject abilityChannel = Instantiate(_soldierAbilityChannelPrefab, transform); 
				_abilityChannelBehaviour = abilityChannel.GetComponent<SoldierAbilityChannelBehaviour>();
				abilityChannel.SetActive(false);
				
				GameObject abilityGauge = Instantiate(_soldierAbilityGaugePrefab, transform); 
				_abilityGaugeBehaviour = abilityGauge.GetComponent<SoldierAbilityGaugeBehaviour>();
				abilityGauge.SetActive(false);

				_environment.paused.Bind(OnPaused);
				_environment.resumed.Bind(OnResumed);

				_abilityModule = _agent.GetModule<AiModule.AbilityModule>();
				_abilityModule.abilityChannelStarted.Bind(OnAbilityChannelStarted);
				_abilityModule.abilityChannelEnded.Bind(OnAbilityChannelEnded);
				_abilityModule.abilityInterrupted.Bind(OnAbilityChannelInterrupted);
                _abilityModule.abilityCancelled.Bind(OnAbilityCancelled);
				_abilityModule.abilityEnded.Bind(OnAbilityEnded);
				
				if (_agent.team.name == TeamHelper.BLUE) // track ability cooldown only for main player's soldiers.
				{
                    _abilityModule.abilityCooldownStarted.Bind(OnAbilityCooldownStarted);
                    _abilityModule.abilityCooldownUpdated.Bind(OnAbilityCooldownUpdated);
				}
			}
		}
		
		
		/// <summary>
		/// Each unbind is guarded by HasCallback because a binding may never have been made:
		/// nothing is bound without an agent, and the cooldown callbacks are bound only for the
		/// blue team.
		/// </summary>
		private void OnDestroy()
		{
			if (_loadAssetService != null && !string.IsNullOrEmpty(_previousAbilitySpritePath)) {
				_loadAssetService.DoneWith(_previousAbilitySpritePath);
			}

			if (_environment != null) {
				if (_environment.paused.HasCallback(OnPaused)) {
					_environment.paused.Unbind(OnPaused);
				}
				
				if (_environment.resumed.HasCallback(OnResumed)) {
					_environment.resumed.Unbind(OnResumed);
				}
			}
			
			if (_abilityModule != null)
			{
                if (_abilityModule.abilityChannelStarted.HasCallback(OnAbilityChannelStarted))
                {
                    _abilityModule.abilityChannelStarted.Unbind(OnAbilityChannelStarted);
                }
                
                if (_abilityModule.abilityChannelEnded.HasCallback(OnAbilityChannelEnded))
                {
                    _abilityModule.abilityChannelEnded.Unbind(OnAbilityChannelEnded);
                }
                
                if (_abilityModule.abilityInterrupted.HasCallback(OnAbilityChannelInterrupted))
                {
                    _abilityModule.abilityInterrupted.Unbind(OnAbilityChannelInterrupted);
                }
                
                if (_abilityModule.abilityCancelled.HasCallback(OnAbilityCancelled))
                {
                    _abilityModule.abilityCancelled.Unbind(OnAbilityCancelled);
                }
                
                if (_abilityModule.abilityEnded.HasCallback(OnAbilityEnded))
                {
                    _abilityModule.abilityEnded.Unbind(OnAbilityEnded);
                }
                
                if (_abilityModule.abilityCooldownStarted.HasCallback(OnAbilityCooldownStarted))
                {
                    _abilityModule.abilityCooldownStarted.Unbind(OnAbilityCooldownStarted);
                }
                
                if (_abilityModule.abilityCooldownUpdated.HasCallback(OnAbilityCooldownUpdated))
                {
                    _abilityModule.abilityCooldownUpdated.Unbind(OnAbilityCooldownUpdated);
                }
			}
		}
		
		
		/// <summary>
		/// Pause and resume are forwarded to whichever behaviours exist, so the channel bar and the
		/// gauge follow the environment together.
		/// </summary>
		private void OnPaused(Fentanor.AI.Core.Msa.Environment environment)
		{
			if (_abilityChannelBehaviour != null)
			{
				_abilityChannelBehaviour.PauseChannel();
			}

			if (_abilityGaugeBehaviour != null)
			{
				_abilityGaugeBehaviour.PauseGauge();
			}
		}
		
		
		private void OnResumed(Fentanor.AI.Core.Msa.Environment environment)
		{
			if (_abilityChannelBehaviour != null)
			{
				_abilityChannelBehaviour.ResumeChannel();
			}

			if (_abilityGaugeBehaviour != null)
			{
				_abilityGaugeBehaviour.ResumeGauge();
			}
		}
		
		
		/// <summary>
		/// Without a channel bar the whole event is ignored, including the gauge. Otherwise the
		/// gauge is recoloured and ended, so a running cooldown display stops when a new channel
		/// begins.
		/// </summary>
		private void OnAbilityChannelStarted(AiModule.AbilityModule module, AbilityConfig abilityConfig)
		{
            if (_abilityChannelBehaviour == null)
			{
				return;
			}
			
			
			if (_abilityGaugeBehaviour != null)
			{
				_abilityGaugeBehaviour.SetColor(abilityConfig.color);
				_abilityGaugeBehaviour.EndGauge();
			}
			
			// The icon is reloaded only when the path changes, and the new sprite is loaded before
			// the old path is released. Two different abilities in a row give one load and one
			// DoneWith each; repeating the same ability loads nothing.
			if (_previousAbilitySpritePath != abilityConfig.spritePath) {
				_abilityChannelBehaviour.SetIcon(_loadAssetService.LoadAsset(AssetBundlesHelper.UI_ASSETS, abilityConfig.spritePath, AssetType.SPRITE) as Sprite);
				
				if (!string.IsNullOrEmpty(_previousAbilitySpritePath)) {
					_loadAssetService.DoneWith(_previousAbilitySpritePath);
				}
				
				_previousAbilitySpritePath = abilityConfig.spritePath;
			}
			
			_abilityChannelBehaviour.SetColor(abilityConfig.color);
			// Channel length comes from the module's timer for this ability's btName, not from the
			// config.
			_abilityChannelBehaviour.StartChannel(module.GetAbilityTimerDuration(abilityConfig.btName));
		}


		private void OnAbilityChannelEnded(AiModule.AbilityModule module, AbilityConfig __)
		{
			if (_abilityChannelBehaviour != null)
			{
				_abilityChannelBehaviour.EndChannel();
			}
		}


		private void OnAbilityChannelInterrupted(AiModule.AbilityModule module, AbilityConfig __)
		{
			if (_abilityChannelBehaviour != null)
			{
				_abilityChannelBehaviour.InterruptChannel();
			}
		}


		private void OnAbilityCancelled(AiModule.AbilityModule module, AbilityConfig __)
		{
			if (_abilityChannelBehaviour != null)
			{
				_abilityChannelBehaviour.CancelChannel();
			}
		}


		/// <summary>
		/// Only ACTIVE-mode abilities hide the channel bar when they end; other modes leave it as
		/// the end, interrupt or cancel handler set it.
		/// </summary>
		private void OnAbilityEnded(AiModule.AbilityModule module, AbilityConfig abilityConfig)
		{
			if (abilityConfig.mode == AbilityModeEnum.ACTIVE && _abilityChannelBehaviour != null) {
				_abilityChannelBehaviour.HideChannel();
			}
		}


        /// <summary>
        /// The gauge starts from the same module timer lookup the channel uses. Non-ACTIVE
        /// abilities never touch the gauge.
        /// </summary>
        private void OnAbilityCooldownStarted(AiModule.AbilityModule module, AbilityConfig abilityConfig)
        {
            if (abilityConfig.mode == AbilityModeEnum.ACTIVE && _abilityGaugeBehaviour != null) {
                _abilityGaugeBehaviour.StartGauge(module.GetAbilityTimerDuration(abilityConfig.btName));
            }
        }


        /// <summary>
        /// Each cooldown update hands the module's timer value for the ability to the gauge, again
        /// for ACTIVE abilities only.
        /// </summary>
        private void OnAbilityCooldownUpdated(AiModule.AbilityModule module, AbilityConfig abilityConfig)
        {
            if (abilityConfig.mode == AbilityModeEnum.ACTIVE && _abilityGaugeBehaviour != null) {
                _abilityGaugeBehaviour.UpdateGauge(module.GetAbilityTimerDuration(abilityConfig.btName));
            }
        }
	}
}
