/*
 * Holds the state graph, the back-navigation history and the current state id, and after the first
 * state it moves only along edges bound in the graph. Following a restorable edge pushes the state
 * being left, and restoring pops history and jumps back. Every accepted change is announced
 * through applicationStateChanged with the new id. States and edges must be added with AddState
 * and BindStates before SetApplicationState can move between them.
 */
using System.Collections.Generic;
using Valmetec.Model;
using Signal;
using ValmetecHistory.Type;

namespace ValmetecHistory.Model {
	public class ApplicationStateHistoryModel : IModel {
		#region FIELDS
		protected ApplicationStateGraph _applicationStateGraph = new ApplicationStateGraph();
		protected ApplicationStateHistory _applicationStateHistory = new ApplicationStateHistory();

		/// <summary>
		/// -1 means no state has been set yet.
		/// </summary>
		protected int _currentStateId = -1;

		protected Signal<int> _applicationStateChanged = new Signal<int>();
		#endregion FIELDS

		#region PROPERTIES
		public int currentStateId { get { return _currentStateId; } }

		public Signal<int> applicationStateChanged {
			get { return _applicationStateChanged; }
		}
		#endregion PROPERTIES

		#region UTIL METHODS
		/// <summary>
		/// The scope is stored on the node and also used as its graph tag; adding an id that
		/// already exists only logs an error.
		/// </summary>
		public void AddState(int stateId, string scope = null) {
			ApplicationStateGraph.ApplicationStateGraphNode node = new ApplicationStateGraph.ApplicationStateGraphNode();
			node.stateId = stateId;
			node.scope = scope;
			if (!_applicationStateGraph.AddNode(node, scope)) {
				UnityEngine.Debug.LogError("This state was not added (" + stateId + ")");
			}
		}

		public void BindStates(int parentStateId, int childStateId) {
			BindStates(parentStateId, childStateId, true);
		}

		/// <summary>
		/// Unknown ids give null nodes, which BindNodes rejects; binding the same pair again is
		/// also rejected, keeping the first flags.
		/// </summary>
		public void BindStates(int parentStateId, int childStateId, bool isRestorable, bool allowBackButton = false) {
			ApplicationStateGraph.ApplicationStateGraphNode parentNode = _applicationStateGraph.GetNodeById(parentStateId);
			ApplicationStateGraph.ApplicationStateGraphNode childNode = _applicationStateGraph.GetNodeById(childStateId);

			if (!_applicationStateGraph.BindNodes(parentNode, childNode, isRestorable, allowBackButton)) {
				UnityEngine.Debug.LogError("These states were not bound (" + parentStateId + ";" + childStateId + ")");
			}
		}

		/// <summary>
		/// Tests every graph node, in insertion order, for an edge from the given state; an unknown
		/// id gives an empty list.
		/// </summary>
		public List<int> GetChildren(int stateId) {
			List<int> result = new List<int>();

			ApplicationStateGraph.ApplicationStateGraphNode parent = _applicationStateGraph.GetNodeById(stateId);

			if (parent != null) {
				int numNodes = _applicationStateGraph.nodes.Count;
				for (int i = 0; i < numNodes; i++) {
					ApplicationStateGraph.ApplicationStateGraphEdge edge = parent.GetEdgeTo(_applicationStateGraph.nodes[i]);
					if (edge != null) result.Add(_applicationStateGraph.nodes[i].stateId);
				}
			}

			return result;
		}

		public void SetApplicationState(int stateId) {
			// The first call takes stateId without checking the graph or edges.
			if (_currentStateId == -1) {
				_currentStateId = stateId;
				_applicationStateChanged.Execute(_currentStateId);
			}
			else if (stateId != _currentStateId && _applicationStateGraph.HasNode(stateId)) {
				ApplicationStateGraph.ApplicationStateGraphNode currentNode = _applicationStateGraph.GetNodeById(_currentStateId);
				ApplicationStateGraph.ApplicationStateGraphNode newNode = _applicationStateGraph.GetNodeById(stateId);

				ApplicationStateGraph.ApplicationStateGraphEdge edge = currentNode.GetEdgeTo(newNode);
				// With no edge from the current state to the target, the call changes nothing and
				// raises no signal.
				if (edge != null) {
					if (edge.isRestorable) {
						_applicationStateHistory.PushState(_currentStateId, edge.allowBackButton, currentNode.scope);
						UnityEngine.Debug.Log(_applicationStateHistory.Print());
					}
					else {
						// Moving along a non-restorable edge to the state on top of history drops
						// that entry, so history does not hold the now-current state.
						if (stateId == _applicationStateHistory.PeekState()) _applicationStateHistory.PopState(false, false);
					}

					_currentStateId = stateId;
					_applicationStateChanged.Execute(_currentStateId);
				}
			}
		}

		public void RestoreApplicationState(bool popScope = false, bool backButtonPressed = false) {
			// A -1 from an empty or blocked history fails HasNode unless -1 was added as a state,
			// so the current state stays unchanged.
			int newStateId = _applicationStateHistory.PopState(popScope, backButtonPressed);
			if (_applicationStateGraph.HasNode(newStateId)) {
				_currentStateId = newStateId;

				_applicationStateChanged.Execute(_currentStateId);
			}
		}

		#endregion UTIL METHODS

		#region IModel Implementation

		public void Destroy() {
			_applicationStateChanged.Dispose();
		}

		/// <summary>
		/// Only disposes the signal; graph, history and current state are kept.
		/// </summary>
		public void Reset() {
			_applicationStateChanged.Dispose();
		}
		#endregion IModel Implementation
	}
}
