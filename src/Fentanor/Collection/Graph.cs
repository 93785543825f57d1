/*
 * Stores nodes and their weighted outgoing edges, and answers nearest-node and A* shortest-path
 * queries over them. AddNode gives ids from a counter that only Clear resets, and the changed
 * signal fires with the node's id on AddNode and on the first node's id on BindNodes. In a
 * non-oriented graph each binding also stores a back edge that carries the mirrored connection.
 * The contains and distance functions are callbacks set from outside; without them
 * GetNearestNodeFrom returns the first node and ShortestPath runs with a zero heuristic.
 */
using System.Collections.Generic;
using Fentanor.Collections.Graph;
using UnityEngine;

namespace Fentanor.Collection
{
    /// <summary>
    /// A directed edge stored in its start node's edge list, so it holds only the end node.
    /// </summary>
    public class GraphEdge<T>
    {
        public GraphNode<T> endNode;

        public float weight;

        public IEdgeConnection content;

        public GraphEdge(GraphNode<T> endNode, float weight, IEdgeConnection content)
        {
            this.endNode = endNode;
            this.weight = weight;
            this.content = content;
        }
    }

    public class GraphNode<T>
    {
        public T content;

        /// <summary>
        /// Stays -1 until AddNode gives the node its id.
        /// </summary>
        public int id = -1;

        public string Tag;

        /// <summary>
        /// ShortestPath never expands through a locked node, but a locked node can still be the
        /// target.
        /// </summary>
        public bool locked;

        /// <summary>
        /// Returned as-is by Edges, so entries added through that list skip BindNodes' duplicate
        /// check and the changed signal.
        /// </summary>
        private List<GraphEdge<T>> _edges = new List<GraphEdge<T>>();

        private DataContainer _dataContainer = new DataContainer();

        public GraphNode(T content)
        {
            this.content = content;
        }

        public GraphNode(T content, string tag)
        {
            this.content = content;
            Tag = tag;
        }

        public List<GraphEdge<T>> Edges
        {
            get
            {
                return _edges;
            }
        }

        public DataContainer DataContainer
        {
            get
            {
                return _dataContainer;
            }
        }
    }

    /// <summary>
    /// Graph of contents (waypoints, polygons, editor nodes), oriented or not, with A* shortest paths.
    /// The contains function tells how far a position is from a node (GetNearestNodeFrom), the distance
    /// function how far two nodes are (the A* heuristic).
    /// </summary>
    public class Graph<T>
    {
        private List<GraphNode<T>> _nodes = new List<GraphNode<T>>();

        private bool _oriented = false;

        /// <summary>
        /// Ids stay unique until Clear resets this counter: after three adds the ids are 0, 1, 2,
        /// and after Clear the next node gets 0 again.
        /// </summary>
        private int _nextId = 0;

        private GraphNode<T> _startNode = null;

        private global::System.Func<GraphNode<T>, Vector3, float> _containsFunction = null;

        private global::System.Func<GraphNode<T>, GraphNode<T>, float> _distanceFunction = null;

        /// <summary>
        /// AddNode sends the new node's id, BindNodes sends the first node's id and Clear sends -1.
        /// </summary>
        private global::Signal.Signal<int> _changed = new global::Signal.Signal<int>();

        public Graph()
        {
        }

        public Graph(bool oriented)
        {
            _oriented = oriented;
        }

        public List<GraphNode<T>> Nodes
        {
            get
            {
                return _nodes;
            }
        }

        /// <summary>
        /// First returns this node when it is set, ahead of the first added node.
        /// </summary>
        public GraphNode<T> StartNode
        {
            get
            {
                return _startNode;
            }
            set
            {
                _startNode = value;
            }
        }

        public bool oriented
        {
            get
            {
                return _oriented;
            }
        }

        public global::Signal.Signal<int> changed
        {
            get
            {
                return _changed;
            }
        }

        public void AddNode(GraphNode<T> node)
        {
            // Overwrites any id the node already had.
            node.id = _nextId++;
            _nodes.Add(node);
            _changed.Execute(node.id);
        }

        /// <summary>
        /// Linear scan that returns null when no node has that id.
        /// </summary>
        public GraphNode<T> GetNodeById(int id)
        {
            for (int i = 0; i < _nodes.Count; i++)
            {
                if (_nodes[i].id == id) return _nodes[i];
            }
            return null;
        }

        /// <summary>
        /// Binds a to b (and b to a when not oriented) unless a is already bound to b.
        /// </summary>
        public void BindNodes(GraphNode<T> a, GraphNode<T> b, float weight, IEdgeConnection connection = null)
        {
            // Only a's edge list is checked, by end node, so the weight and connection of an
            // existing binding stay unchanged.
            if (a.Edges.Exists(edge => edge.endNode == b)) return;
            a.Edges.Add(new GraphEdge<T>(b, weight, connection));
            // The back edge gets Mirror() of the connection so that it can describe the reverse
            // crossing, and a null connection stays null.
            if (!_oriented) b.Edges.Add(new GraphEdge<T>(a, weight, connection != null ? connection.Mirror() : null));
            _changed.Execute(a.id);
        }

        public GraphNode<T> First()
        {
            if (_startNode != null) return _startNode;
            return _nodes.Count > 0 ? _nodes[0] : null;
        }

        public void Clear()
        {
            _nodes.Clear();
            _startNode = null;
            _nextId = 0;
            // -1 tells listeners that the whole graph changed rather than one node.
            _changed.Execute(-1);
        }

        public void SetContainsFunction(global::System.Func<GraphNode<T>, Vector3, float> function)
        {
            _containsFunction = function;
        }

        public void SetDistanceFunction(global::System.Func<GraphNode<T>, GraphNode<T>, float> function)
        {
            _distanceFunction = function;
        }

        /// <summary>
        /// The node whose contains function gives the smallest value for the position.
        /// </summary>
        public GraphNode<T> GetNearestNodeFrom(Vector3 position)
        {
            GraphNode<T> nearest = null;
            float best = float.PositiveInfinity;
            for (int i = 0; i < _nodes.Count; i++)
            {
                // Without a contains function every value is infinite, and the nearest == null
                // test then makes the first node win. With values 3, 1, 1 the second node wins,
                // because the strict < keeps the earliest tie. The result is null only for an
                // empty graph.
                float value = _containsFunction != null ? _containsFunction(_nodes[i], position) : float.PositiveInfinity;
                if (nearest == null || value < best)
                {
                    best = value;
                    nearest = _nodes[i];
                }
            }
            return nearest;
        }

        /// <summary>
        /// A* shortest path from start to end over unlocked nodes, as the list of its nodes (empty when none).
        /// </summary>
        public List<GraphNode<T>> ShortestPath(GraphNode<T> start, GraphNode<T> end)
        {
            // Costs from start, back links and the open and closed sets are local, so calls do not
            // share state.
            var path = new List<GraphNode<T>>();
            if (start == null || end == null) return path;
            var cost = new Dictionary<GraphNode<T>, float>();
            var previous = new Dictionary<GraphNode<T>, GraphNode<T>>();
            var open = new List<GraphNode<T>>();
            var closed = new HashSet<GraphNode<T>>();
            cost[start] = 0f;
            open.Add(start);
            while (open.Count > 0)
            {
                GraphNode<T> current = open[0];
                // Score is the known cost plus the heuristic. Each step scans the whole open list
                // and keeps the earliest node on ties.
                float currentScore = cost[current] + Heuristic(current, end);
                for (int i = 1; i < open.Count; i++)
                {
                    float score = cost[open[i]] + Heuristic(open[i], end);
                    if (score < currentScore)
                    {
                        current = open[i];
                        currentScore = score;
                    }
                }
                if (current == end)
                {
                    // Walks the back links from end, inserting each node at the front, and stops
                    // at start, which has no back link. When start == end the path is just
                    // [start].
                    for (GraphNode<T> node = end; node != null; node = previous.ContainsKey(node) ? previous[node] : null) path.Insert(0, node);
                    return path;
                }
                open.Remove(current);
                closed.Add(current);
                for (int i = 0; i < current.Edges.Count; i++)
                {
                    GraphEdge<T> edge = current.Edges[i];
                    GraphNode<T> next = edge.endNode;
                    // Null ends, closed nodes and locked nodes other than the target are not
                    // relaxed.
                    if (next == null || closed.Contains(next) || (next.locked && next != end)) continue;
                    float nextCost = cost[current] + edge.weight;
                    float known;
                    // A node's cost and back link change only when the new cost is strictly lower.
                    // For example, a known cost of 5 blocks a path that also costs 5.
                    if (cost.TryGetValue(next, out known) && known <= nextCost) continue;
                    cost[next] = nextCost;
                    previous[next] = current;
                    if (!open.Contains(next)) open.Add(next);
                }
            }
            // The open set ran out before reaching end, so the path is empty.
            return path;
        }

        private float Heuristic(GraphNode<T> node, GraphNode<T> end)
        {
            // A zero heuristic makes the search order purely by cost from start.
            return _distanceFunction != null ? _distanceFunction(node, end) : 0f;
        }
    }
}
