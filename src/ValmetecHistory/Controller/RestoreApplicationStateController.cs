/*
 * Handles the restore-state event by passing its popScope and backButtonPressed flags to the
 * shared history model, which pops history and switches back to the popped state.
 */
using Valmetec.Controller;
using RenleTia;
using ValmetecHistory.Event;
using ValmetecHistory.Model;

namespace ValmetecHistory.Controller {
	public class RestoreApplicationStateController : AbstractController {
		private ApplicationStateHistoryModel _applicationModel = null;

		public override void CreationComplete() {
			_applicationModel = AbstractContextAccessor.GetModel<ApplicationStateHistoryModel>(this);
		}
		public override void Reset() {
		}

		/// <summary>
		/// Relies on the model fetched in CreationComplete.
		/// </summary>
		public override void Execute() {
			ApplicationStateEvent evt = GetEvent<ApplicationStateEvent>();
			bool popScope = evt.popScope;
			bool backButtonPressed = evt.backButtonPressed;
			_applicationModel.RestoreApplicationState(popScope, backButtonPressed);
		}
	}
}
