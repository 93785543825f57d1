/*
 * Handles the change-state event by handing its stateId to the shared history model, which checks
 * the move and updates history.
 */
using Valmetec.Controller;
using RenleTia;
using ValmetecHistory.Event;
using ValmetecHistory.Model;

namespace ValmetecHistory.Controller {
	public class ChangeApplicationStateController : AbstractController {
		private ApplicationStateHistoryModel _applicationModel = null;

		public override void CreationComplete() {
			_applicationModel = AbstractContextAccessor.GetModel<ApplicationStateHistoryModel>(this);
		}
		public override void Reset() {
		}

		/// <summary>
		/// CreationComplete must have run first; otherwise the model field is still null.
		/// </summary>
		public override void Execute() {
			int stateId = GetEvent<ApplicationStateEvent>().stateId;
			_applicationModel.SetApplicationState(stateId);
		}
	}
}
