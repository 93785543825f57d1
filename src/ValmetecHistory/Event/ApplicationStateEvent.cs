/*
 * Carries an event id plus either a target stateId for a change or the two restore flags; each
 * constructor leaves the other fields at their defaults, 0 or false.
 */
using Valmetec.Event;

namespace ValmetecHistory.Event {
	public class ApplicationStateEvent : IEvent {
		#region EVENT IDs
		/// <summary>
		/// Each id is drawn once from EventIdProvider when the class is first initialized.
		/// </summary>
		public static readonly int CHANGE_STATE = EventIdProvider.GetNextId("ApplicationStateEvent.CHANGE_STATE");
		public static readonly int RESTORE_STATE = EventIdProvider.GetNextId("ApplicationStateEvent.RESTORE_STATE");
		#endregion EVENT IDs

		public ApplicationStateEvent(int id, int stateId) {
			this.id = id;
			this.stateId = stateId;
		}

		public ApplicationStateEvent(int id, bool popScope, bool backButtonPressed = false) {
			this.id = id;
			this.popScope = popScope;
			this.backButtonPressed = backButtonPressed;
		}

		public int id { get; }
		public int stateId { get; }
		public bool popScope { get; }
		public bool backButtonPressed { get; }
	}
}
