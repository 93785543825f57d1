/*
 * Builds the dependency context for a standalone run. CreateContext returns a new nested
 * StandaloneContext. Its Bind registers services, models, event-keyed controllers and views, and
 * its DispatchStartEvents then fires the initialization events that trigger the bound controllers.
 * Each controller is tied to an event id in Bind, so it runs in response to that id being
 * dispatched. The six InitializationEvent ids dispatched at start match six of the bound
 * controllers, while the two SandboxScenarioEvent controllers wait for events dispatched
 * elsewhere. The models and services bound here are the ones the controllers fetch through
 * GetModel and GetService.
 */
using UnityEngine;

namespace CyneTor.Context {
    public class StandaloneContextProxy : RenleTia.Context.AbstractContextProxy {
        /// <summary>
        /// Returns a fresh context on each call; the proxy keeps no reference to it.
        /// </summary>
        public override RenleTia.AbstractContext CreateContext() {
            return new StandaloneContext();
        }

        public class StandaloneContext : RenleTia.AbstractContext {
            /// <summary>
            /// Bindings are grouped as services, models, event-keyed controllers and views; a new
            /// dependency for standalone runs goes into the matching group.
            /// </summary>
            public override void Bind() {
                BindService<ZalroZa.AssetBundleService>();
                BindService<DeviceParams.DeviceParamsService>();
                BindService<ZalroZa.LoadAssetService>();
                BindService<CyneTor.Service.BattleTemplateService>();
                BindService<CyneTor.Service.SF_FxService>();
                BindService<CyneTor.Service.ObserverService>();
                BindService<CyneTor.Service.MusicService>();

                BindModel<ZalroZa.AssetBundleModel>();
                BindModel<DeviceParams.DeviceParamsModel>();
                BindModel<CyneTor.Model.SoldiersModel>();
                BindModel<CyneTor.Model.ArenaModel>();
                BindModel<CyneTor.Model.BattleModel>();
                BindModel<CyneTor.Model.SandboxModel>();
                BindModel<ValmetecHistory.Model.ApplicationStateHistoryModel>();
                BindModel<CyneTor.Model.GameLoggerModel>();
                BindModel<CyneTor.Model.ConstantModel>();
                BindModel<CyneTor.Model.LightingModel>();
                BindModel<CyneTor.Model.OrdersModel>();
                BindModel<CyneTor.Model.SfxModel>();

                // The id passed with each controller must equal the id of a dispatched event, here
                // or elsewhere, for that controller to be triggered.
                BindController<CyneTor.Controller.SoldiersInitializationController>(CyneTor.Event.InitializationEvent.INIT_SOLDIERS);
                BindController<CyneTor.Controller.ArenaInitializationController>(CyneTor.Event.InitializationEvent.INIT_ARENAS);
                BindController<CyneTor.Controller.BattleModelInitializationController>(CyneTor.Event.InitializationEvent.INIT_BATTLE);
                BindController<CyneTor.Controller.CustomQualityInitializationController>(CyneTor.Event.InitializationEvent.INIT_CUSTOM_QUALITY);
                BindController<CyneTor.Controller.ConstantInitializationController>(CyneTor.Event.InitializationEvent.INIT_CONSTANT);
                BindController<CyneTor.Controller.RenderSettingsInitializationController>(CyneTor.Event.InitializationEvent.INIT_RENDERSETTINGS);
                BindController<CyneTor.Controller.StartScenarioController>(CyneTor.Event.SandboxScenarioEvent.START_SCENARIO);
                BindController<CyneTor.Controller.StopScenarioController>(CyneTor.Event.SandboxScenarioEvent.STOP_SCENARIO);

                BindView<CyneTor.View.StandaloneSoldierSpawnerView>();
                BindView<CyneTor.View.CoverSpawnerView>();
                BindView<CyneTor.View.BattleCameraView>();
                BindView<CyneTor.View.EnvironmentAgentsInstantiateView>();
                BindView<CyneTor.View.SandboxScenarioLauncherView>();
                BindView<CyneTor.View.VignettePostEffectView>();

                // Audio views are bound as their own block after the scene views.
                BindView<CyneTor.View.MultipleAudioSourceView>();
                BindView<CyneTor.View.CumulativeAudioSourceView>();
                BindView<CyneTor.View.MixerAudioSourceView>();
                BindView<CyneTor.View.ApplicationAudioClipView>();
                BindView<CyneTor.View.AbstractButtonAudioClipView>();
                BindView<CyneTor.View.BattleAudioClipView>();
                BindView<CyneTor.View.AbstractStateButtonAudioClipView>();
            }

            /// <summary>
            /// Dispatches in its own order, which differs from the binding order: constants and
            /// render settings first, then soldiers, arenas and battle, with custom quality last.
            /// Reordering these lines changes which initialization controller is triggered first.
            /// </summary>
            public override void DispatchStartEvents() {
                dispatcher.Dispatch(new CyneTor.Event.InitializationEvent(CyneTor.Event.InitializationEvent.INIT_CONSTANT));
                dispatcher.Dispatch(new CyneTor.Event.InitializationEvent(CyneTor.Event.InitializationEvent.INIT_RENDERSETTINGS));
                dispatcher.Dispatch(new CyneTor.Event.InitializationEvent(CyneTor.Event.InitializationEvent.INIT_SOLDIERS));               
                dispatcher.Dispatch(new CyneTor.Event.InitializationEvent(CyneTor.Event.InitializationEvent.INIT_ARENAS));                       
                dispatcher.Dispatch(new CyneTor.Event.InitializationEvent(CyneTor.Event.InitializationEvent.INIT_BATTLE));
                dispatcher.Dispatch(new CyneTor.Event.InitializationEvent(CyneTor.Event.InitializationEvent.INIT_CUSTOM_QUALITY));
            }
        }
    }
}
