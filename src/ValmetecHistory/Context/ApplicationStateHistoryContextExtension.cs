/*
 * Pairs each application-state event id with the controller type that handles it, and binds the
 * history model as a singleton so both controllers share one graph and history.
 */
using RenleTia;
using ValmetecHistory.Model;
using ValmetecHistory.Event;
using ValmetecHistory.Controller;

namespace ValmetecHistory.Context {
	public class ApplicationStateHistoryContextExtension : AbstractContextExtension {

		public override void BindExtensionControllers() {
			BindController<ChangeApplicationStateController>(ApplicationStateEvent.CHANGE_STATE);
			BindController<RestoreApplicationStateController>(ApplicationStateEvent.RESTORE_STATE);
		}

		public override void BindExtensionModels() {
			BindModelAsSingleton<ApplicationStateHistoryModel>();
		}

		public override void BindExtensionServices() {
		}
	}
}
