/*
 * Binds application-state navigation, scene loading and the startup queue. ENQUEUE_START_EVENT and
 * DEQUEUE_START_EVENT each have their own controller, and StartingApplicationModel and
 * StartingApplicationService are bound here. The extensions shown that wrap their startup work in
 * ENQUEUE_START_EVENT all rely on these bindings.
 */
using ValmetecHistory.Controller;
using ValmetecHistory.Event;
using ValmetecHistory.Model;

using RenleTia;

using CyneTor.Controller;
using CyneTor.Event;
using CyneTor.Model;
using CyneTor.Service;

namespace CyneTor.Extension
{
	public class NavigationExtension : AbstractContextExtension
	{

		public override void BindExtensionControllers()
		{
			BindController< ChangeApplicationStateController >( ApplicationStateEvent.CHANGE_STATE );
			BindController< RestoreApplicationStateController >( ApplicationStateEvent.RESTORE_STATE );
			// CHANGE_STATE and INIT_APPLICATION_STATES are each bound twice. A state change
			// reaches both ChangeApplicationStateController and LoadSceneController, and state
			// initialization also reaches LoadCommonScenesController.
			BindController< LoadSceneController >( ApplicationStateEvent.CHANGE_STATE );
			BindController< ApplicationStatesInitializationController >( InitializeApplicationStatesEvent.INIT_APPLICATION_STATES );
			BindController< LoadCommonScenesController >( InitializeApplicationStatesEvent.INIT_APPLICATION_STATES );
			BindController<LoadBattleSceneController>(LoadingSceneEvent.LOAD_BATTLE_SCENE);
			BindController<LoadBattleTemplateSceneController>(LoadingSceneEvent.LOAD_BATTLE_TEMPLATE_SCENE);
            BindController<UnloadSceneController>(LoadingSceneEvent.UNLOAD_SCENE);

			BindController< EnqueueStartEventController >( StartingApplicationEvent.ENQUEUE_START_EVENT );
			BindController< DequeueStartEventController >( StartingApplicationEvent.DEQUEUE_START_EVENT );
		}

		public override void BindExtensionModels()
		{
			BindModel< ApplicationStateHistoryModel >();
			BindModel< StartingApplicationModel >();
			BindModel< SceneModel >();
		}

		public override void BindExtensionServices()
		{
			BindService< StartingApplicationService >();
		}
	}
}
