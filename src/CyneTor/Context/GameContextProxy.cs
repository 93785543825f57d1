/*
 * Builds the game's root context and chooses what the application does at start. CreateContext
 * returns a new GameContext, whose Bind plugs in extensions and then registers one model, the
 * services, the controllers tied to events, and the views. DispatchStartEvents then picks the
 * first state. A first session goes straight to the first-time launch state, while later sessions
 * start network initialization and enter the network connection state.
 */
using RenleTia.Context;
using CyneTor.Extension;
using RenleTia;
using ZalroZa;
using CyneTor.Service;
using Valmetec.Event;
using CyneTor.Event;
using CyneTor.Model;
using CyneTor.Controller;
using ValmetecHistory.Event;
using CyneTor.View.InGame;
using ValmetecLang.Context;
using CyneTor.Type.Enum;
using ValmetecLang.Type.Enum;

namespace CyneTor.Context
{
    public class GameContextProxy : AbstractContextProxy
	{
		public GameContextProxy()
		{
		}

		/// <summary>
		/// Each call builds a separate GameContext; nothing is cached.
		/// </summary>
		public override AbstractContext CreateContext ()
		{
			return new GameContext ();
		}

		public class GameContext : AbstractContext
		{
			public GameContext() : base()
			{}

			/// <summary>
			/// Only registers; nothing is dispatched from here, which is left to
			/// DispatchStartEvents.
			/// </summary>
			public override void Bind ()
			{
				// Extensions are plugged in the order written, before any model, service,
				// controller or view is bound.
				PlugExtension (new NavigationExtension());
				PlugExtension (new InitializeNetworkExtension());
				PlugExtension (new InitializeDynamicQualityExtension());
				PlugExtension (new InitializeAssetBundleExtension());
				// Given the JSON/OutputText/ path and the OT language particle value.
				PlugExtension (new LangContextExtension("JSON/OutputText/", ValmetecLang.Type.Enum.Language.LangParticles.OT));
				PlugExtension (new InitializeConfigExtension ());

				PlugExtension (new HubExtension());
				PlugExtension (new BattleExtension ());
				PlugExtension (new CameraExtension ());
				PlugExtension (new BackgroundExtension());

				PlugExtension (new TutorialExtension());
				PlugExtension (new TrackingExtension());
				
				// SfxModel is the only model bound in this context.
				BindModel<SfxModel>();

				// Services are bound by type alone, with no arguments.
				BindService<LoadAssetService>();
				BindService<LoadingService>();
				BindService<SaveBattleRecapService> ();
				BindService<BattleTemplateService>();
				BindService<SF_FxService> ();
				BindService<ObserverService>();
				BindService<MetaClockService>();
				BindService<BadgeNotificationService>();
				BindService<MusicService>();
	            BindService<ComputeEnemyPowerService>();
	            BindService<CheckSoldierUpgradeService>();
	            BindService<RatingService>();
	            BindService<InfoToolTipService>();
	            BindService<RegisterLightProbesService>();
	            
				// Each controller is bound to one event type, and light probe registration has an
				// event of its own.
				BindController<RegisterLightProbesController>(RegisterLightProbesEvent.REGISTER);
				// UpdateLightProbesController and UpdateRenderSettingsController are both bound to
				// CHANGE_STATE, so each application state change reaches both.
				BindController<UpdateLightProbesController>(ApplicationStateEvent.CHANGE_STATE);
				BindController<UpdateRenderSettingsController>(ApplicationStateEvent.CHANGE_STATE);
				// Separate events drive sound effect and music volume, so each can change without
				// touching the other.
				BindController<UpdateSfxVolumeController>(UpdateAudioVolumeEvent.UPDATE_SFX);
				BindController<UpdateMusicVolumeController>(UpdateAudioVolumeEvent.UPDATE_MUSIC);

				// Views are registered by type; all but SoldierCanvasesView are named through the
				// View namespace.
				BindView<View.MenuCameraView>();
				BindView<View.HubContextBackgroundView>();
				BindView<View.BackgroundView>();
				BindView<View.BlurBackgroundView>();
				BindView<View.BlurredBackgroundView>();
				BindView<View.BlurHUBBackgroundView>();
				BindView<View.BlurSoldierSheetBackgroundView>();
				BindView<View.BeveledHaloGraphicView>();
				BindView<View.LoadingAppView>();
				BindView<View.InGameLoadingView>();
				BindView<View.FirstTimeLaunchView>();
				BindView<View.HeaderView>();
				BindView<View.HUBView>();
				BindView<View.SoldierCollectionView>();
				BindView<View.SoldierSheetView>();
				BindView<View.SoldierUIView>();
				BindView<View.SoldierSheetCameraView>();
				BindView<View.PickTeamOrderView>();
				BindView<View.PickOrderView>();
				BindView<View.HubCameraView>();
			    BindView<View.PVEMissionChoiceView> ();
				BindView<View.BattleRecapView>();
				BindView<View.FindItemView>();
	            BindView<View.RewardView>();
	            BindView<View.PlayerLevelUpView>();
	            BindView<View.StoreView>();
	            BindView<View.StoreContentView>();
	            BindView<View.EventChoiceView>();
	            BindView<View.EventMissionChoiceView>();
	            BindView<View.EventGatingSlotView>();
	            BindView<View.ObjectiveView>();
	            BindView<View.SettingsView>();
	            BindView<View.SwitchSoldierView>();
				BindView<View.CampaignHUBEntityView>();
				BindView<View.ComingSoonHUBEntityView>();
				BindView<View.CyclicShopHUBEntityView>();
				BindView<View.EventHUBEntityView>();
				BindView<View.GachaHUBEntityView>();
				BindView<View.GuildHUBEntityView>();
				BindView<View.PVPHUBEntityView>();
				BindView<View.StoreHUBEntityView>();
	            BindView<View.ClockView>();
	            BindView<View.GUIDView>();
	            BindView<View.InfoToolTipView>();
	            BindView<View.GearEquipPopupView>();
	            BindView<View.GearGradeUpPopupView>();
	            BindView<View.SoldierRankUpPopupView>();
	            BindView<View.SoldierTrainingPopupView>();
	            BindView<View.NewSoldierAvailablePopupView>();
	            BindView<View.SoldierFilterPopupView>();
	            BindView<View.EventInfoPopupView>();
	            BindView<View.SoldierInfoSheetPopupView>();
	            BindView<View.SimulationPopupView>();
	            BindView<View.QuickBuyEnergyPopupView>();
	            BindView<View.GearDetailsPopupView>();
	            BindView<View.ChapterRewardPopUpView>();
	            BindView<View.GDPRPopupView>();
				BindView<View.EnemySoldierSpawnerView>();
				BindView<View.PlayerSoldierSpawnerView>();
				BindView<View.WaveScreenView>();
				BindView<View.BattleCameraView>();
				BindView<View.LaunchOrderView>();
				BindView<View.EnvironmentAgentsInstantiateView>();
				BindView<View.GamePauseView>();
				BindView<View.WaveIndicatorView>();
				BindView<View.CoverSpawnerView>();
				BindView<View.BattleSceneSpawnView>();
				BindView<View.BattlePlayerView>();
				BindView<View.ArenaSceneView>();
				BindView<View.TemplateSceneView>();
				BindView<View.BlurBattleBackgroundView>();
				BindView<View.BattleTimerView>();
				// Named without the View prefix, so it resolves through the using directives at
				// the top of the file.
				BindView<SoldierCanvasesView>();
				BindView<View.SoldierDeathView>();
				BindView<View.AgainOrderView>();
				BindView<View.FireSupportOrderView>();
				BindView<View.FocusOrderView>();
				BindView<View.HoldOrderView>();
				BindView<View.StartingOrderView>();
	            BindView<View.VignettePostEffectView>();
	            BindView<View.TranslateTextView>();
				BindView<View.SwitchLangButtonView>();
	            BindView<View.SoundSettingsView>();
				BindView<View.MultipleAudioSourceView>();
	        	BindView<View.CumulativeAudioSourceView>();
				BindView<View.MixerAudioSourceView>();
				BindView<View.ApplicationAudioClipView>();
				BindView<View.BattleAudioClipView>();
				BindView<View.AbstractButtonAudioClipView>();
				BindView<View.AbstractStateButtonAudioClipView>();
				BindView<View.TutorialElementView>();
				BindView<View.TutorialCanvasMaskView>();
				BindView<View.TutorialTextBoxView>();
				BindView<View.TutorialPointerView>();
				BindView<View.NetworkConnectionView>();
				BindView<View.NetworkConnectionErrorView>();
				BindView<View.RegisterButtonView>();
				BindView<View.DebugView>();
			}

			/// <summary>
			/// Only one of the two branches dispatches, chosen by ApplicationModel.GetFirstSession.
			/// </summary>
			public override void DispatchStartEvents ()
			{
				if (ApplicationModel.GetFirstSession ())
				{
					// A first session skips INIT_NETWORK. The states are initialized with
					// FIRST_TIME_LAUNCH, and the state is then changed to it. The state event
					// carries the enum cast to int, while the initialization event takes the enum
					// as is.
					dispatcher.Dispatch (new InitializeApplicationStatesEvent(InitializeApplicationStatesEvent.INIT_APPLICATION_STATES, ApplicationStateEnum.FIRST_TIME_LAUNCH));
					dispatcher.Dispatch (new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.FIRST_TIME_LAUNCH));
				}
				else
				{
					// Network initialization is dispatched before the states are set up.
					// NETWORK_CONNECTION is both the initial state given and the first state
					// changed to.
					dispatcher.Dispatch (new InitializationEvent (InitializationEvent.INIT_NETWORK));
					dispatcher.Dispatch (new InitializeApplicationStatesEvent(InitializeApplicationStatesEvent.INIT_APPLICATION_STATES, ApplicationStateEnum.NETWORK_CONNECTION));
					dispatcher.Dispatch (new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.NETWORK_CONNECTION));
				}
			}
		}
	}
}
