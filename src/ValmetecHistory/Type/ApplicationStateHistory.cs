/*
 * Keeps a stack of states left along restorable edges, each with its back-button flag and scope,
 * and pops them to return to earlier states.
 */
using System.Collections.Generic;
using System.Text;

namespace ValmetecHistory.Type {
	public class ApplicationStateHistory {
		#region FIELDS
		private Stack<RestorableApplicationState> _history = new Stack<RestorableApplicationState>();
		#endregion FIELDS

		public int PeekState() {
			return _history.Count > 0 ? _history.Peek().stateId : -1;
		}

		public void PushState(int stateId, bool allowBackButton = false, string scope = null) {
			_history.Push(new RestorableApplicationState(stateId, allowBackButton, scope));
		}

		public int PopState(bool popScope = false, bool backButtonPressed = false) {
			if (_history.Count > 0) {
				RestorableApplicationState lastState = _history.Peek();
				// A back-button press without popScope pops only if the top entry allows it;
				// otherwise nothing is removed and -1 is returned.
				if (!(!popScope && backButtonPressed) || lastState.allowBackButton) {
					lastState = _history.Pop();
					UnityEngine.Debug.Log(Print());
					if (!popScope) {
						return lastState.stateId;
					}
					else {
						string lastScope = lastState.scope;
						// Keeps popping while the last popped entry shares the first one's scope,
						// so the first entry of another scope is also removed and returned:
						// top-first [5 A, 4 A, 3 B] pops all three and returns 3.
						while (_history.Count > 0 && string.Compare(lastState.scope, lastScope) == 0) {
							lastState = _history.Pop();
							UnityEngine.Debug.Log(Print());
						}
						return lastState.stateId;
					}
				}
			}
			return -1;
		}

		public string Print() {
			StringBuilder sb = new StringBuilder();
			// Stack enumeration lists entries top first.
			foreach(RestorableApplicationState state in _history) sb.AppendLine(state.stateId.ToString());
			return sb.ToString();
		}

		#region CLASS
		private class RestorableApplicationState {

			public int stateId;
			public bool allowBackButton;

			public string scope;

			public RestorableApplicationState(int stateId, bool allowBackButton = false, string scope = null) {
				this.stateId = stateId;
				this.allowBackButton = allowBackButton;
				this.scope = scope;
			}
		}
		#endregion CLASS
	}
}
