/*
 * Stores application states as nodes indexed by stateId and optional tag, with directed
 * parent-to-child edges carrying restorable and back-button flags. Nodes sit in a list in
 * insertion order and the id map points into it; nothing is removed, so stored indexes stay valid.
 * Each node owns its outgoing edges and allows at most one per child.
 */
using System.Collections.Generic;

namespace ValmetecHistory.Type {
	public class ApplicationStateGraph {
		private Dictionary<int, int> _nodeIdToIndex = new Dictionary<int, int>();
		/// <summary>
		/// Maps each tag to the stateIds added with it, in add order.
		/// </summary>
		private Dictionary<string, List<int>> _tagToNode = new Dictionary<string, List<int>>();
		private List<ApplicationStateGraphNode> _nodes = new List<ApplicationStateGraphNode>();

		public List<ApplicationStateGraphNode> nodes {
			get { return _nodes; }
		}

		private ApplicationStateGraphNode _startNode = null;

		public ApplicationStateGraphNode startNode {
			get { return _startNode; }
			set { _startNode = value; }
		}

		public bool AddNode(ApplicationStateGraphNode node, string tag = null) {
			if (node == null) return false;
			else if (_nodeIdToIndex.ContainsKey(node.stateId)) return false;
			else {
				_nodeIdToIndex.Add(node.stateId, _nodes.Count);
				_nodes.Add(node);

				if (!string.IsNullOrEmpty(tag)) {
					if (!_tagToNode.ContainsKey(tag)) _tagToNode[tag] = new List<int>();
					_tagToNode[tag].Add(node.stateId);
				}

				// The first node added becomes startNode unless one was set earlier.
				if (_startNode == null) _startNode = node;
				return true;
			}
		}

		public bool BindNodes(ApplicationStateGraphNode parentNode, ApplicationStateGraphNode childNode, bool isRestorable, bool allowBackButton = false) {
			// Both nodes are checked only by their stateId being registered, not by being the
			// stored instance.
			if (parentNode != null && _nodeIdToIndex.ContainsKey(parentNode.stateId) &&
				childNode != null && _nodeIdToIndex.ContainsKey(childNode.stateId)) {
				ApplicationStateGraphEdge edge = new ApplicationStateGraphEdge(parentNode, childNode);
				edge.isRestorable = isRestorable;
				edge.allowBackButton = allowBackButton;

				// False here means a self-loop or an existing edge to that child.
				return parentNode.AddEdge(edge);
			}
			return false;
		}

		public bool HasNode(int stateId) {
			return _nodeIdToIndex.ContainsKey(stateId);
		}

		public List<ApplicationStateGraphNode> GetNodeByTag(string tag) {
			List<ApplicationStateGraphNode> result = new List<ApplicationStateGraphNode>();

			if (!string.IsNullOrEmpty(tag) && _tagToNode.ContainsKey(tag)) {
				int len = _tagToNode[tag].Count;
				// Each id in the tag list is turned into its node through the index map; null,
				// empty or unknown tags give an empty list.
				for (int i = 0; i < len; i++) result.Add(_nodes[_nodeIdToIndex[_tagToNode[tag][i]]]);
			}

			return result;
		}

		public ApplicationStateGraphNode GetNodeById(int stateId) {
			return _nodeIdToIndex.ContainsKey(stateId) ? _nodes[_nodeIdToIndex[stateId]] : null;
		}

		public class ApplicationStateGraphNode {
			public int stateId;
			public string scope;

			private List<ApplicationStateGraphEdge> _edges = new List<ApplicationStateGraphEdge>();

			public bool AddEdge(ApplicationStateGraphEdge edge) {
				// Rejects edges that do not start at this node, have no child, or loop back to
				// this node.
				if (edge != null && edge.parent != null && edge.parent == this &&
					edge.child != null && edge.child != this) {
					int numEdges = _edges.Count;
					for (int i = 0; i < numEdges; i++) if (_edges[i].child == edge.child) return false;

					_edges.Add(edge);
					return true;
				}
				return false;
			}

			public ApplicationStateGraphEdge GetEdgeTo(ApplicationStateGraphNode node) {
				int numEdges = _edges.Count;
				for (int i = 0; i < numEdges; i++) {
					// Children are compared by reference, so another instance with the same
					// stateId does not match.
					if (_edges[i].child == node) return _edges[i];
				}
				return null;
			}
		}

		public class ApplicationStateGraphEdge {
			public ApplicationStateGraphNode parent;
			public ApplicationStateGraphNode child;

			public bool isRestorable;
			public bool allowBackButton;

			public ApplicationStateGraphEdge(ApplicationStateGraphNode parent, ApplicationStateGraphNode child) {
				this.parent = parent;
				this.child = child;
			}
		}
	}
}
