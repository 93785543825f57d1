using System.Collections.Generic;
using Fentanor.Collection;
using Fentanor.Type.Shape;
using UnityEngine;

namespace Fentanor.AI.Navmesh
{
    /// <summary>
    /// A navigation mesh: convex polygons bound where they share an edge.
    /// </summary>
    public class NavigationMesh : AbstractNavigationSupport
    {
        private Graph<Polygon> _graph = null;

        public NavigationMesh(string key, Graph<Polygon> graph)
        {
            this.key = key;
            _graph = graph;
        }

        public Graph<Polygon> graph { get { return _graph; } }

        /// <summary>
        /// Sets the graph's functions and weighs each edge by the distance between the polygons' centers.
        /// </summary>
        public override void CacheInformation()
        {
            _graph.SetContainsFunction(NavmeshUtils.NearPolygon);
            _graph.SetDistanceFunction((a, b) => Vector3.Distance(a.content.center, b.content.center));
            foreach (GraphNode<Polygon> node in _graph.Nodes)
            {
                // Each edge's weight is overwritten with the center distance, so weights set when
                // the graph was built do not survive.
                foreach (GraphEdge<Polygon> edge in node.Edges) edge.weight = Vector3.Distance(node.content.center, edge.endNode.content.center);
            }
        }

        /// <summary>
        /// The polygons from the one holding from to the one holding to, crossed through the middle of
        /// their shared edges.
        /// </summary>
        public override List<Vector3> FindPath(Vector3 from, Vector3 to)
        {
            var points = new List<Vector3>();
            // An empty path leaves the result empty, with no destination added. A path of one
            // polygon yields only to.
            List<GraphNode<Polygon>> path = _graph.ShortestPath(_graph.GetNearestNodeFrom(from), _graph.GetNearestNodeFrom(to));
            for (int i = 0; i + 1 < path.Count; i++)
            {
                GraphEdge<Polygon> edge = path[i].Edges.Find(e => e.endNode == path[i + 1]);
                var connection = edge.content as PolygonEdgeConnection;
                // This is the middle of the edge leaving path[i], found by its rank in that
                // polygon. If the edge's content is not a PolygonEdgeConnection, the next
                // polygon's center is used instead.
                points.Add(connection != null ? path[i].content.GetArcCenter(connection.inputArcId) : path[i + 1].content.center);
            }
            if (path.Count > 0) points.Add(to);
            return points;
        }
    }

    /// <summary>
    /// A graph of points (a grid when regular) agents walk from one to the next.
    /// </summary>
    public class NavigationGraph : AbstractNavigationSupport
    {
        protected Graph<Vector3> _graph = null;

        public NavigationGraph(string key, Graph<Vector3> graph)
        {
            this.key = key;
            _graph = graph;
        }

        public Graph<Vector3> graph { get { return _graph; } }

        public override void CacheInformation()
        {
            // A node scores a position by plain distance, with no 0 for containment.
            _graph.SetContainsFunction((node, position) => Vector3.Distance(node.content, position));
            _graph.SetDistanceFunction((a, b) => Vector3.Distance(a.content, b.content));
        }

        public override List<Vector3> FindPath(Vector3 from, Vector3 to)
        {
            var points = new List<Vector3>();
            List<GraphNode<Vector3>> path = _graph.ShortestPath(_graph.GetNearestNodeFrom(from), _graph.GetNearestNodeFrom(to));
            // Every node point is kept, including the node nearest to from, and the exact
            // destination comes last.
            for (int i = 0; i < path.Count; i++) points.Add(path[i].content);
            if (path.Count > 0) points.Add(to);
            return points;
        }
    }

    public class NavigationGrid : NavigationGraph
    {
        public NavigationGrid(string key, Graph<Vector3> graph) : base(key, graph)
        {
        }
    }

    public static class NavmeshUtils
    {
        /// <summary>
        /// 0 inside the polygon, else the distance to its outline.
        /// </summary>
        public static float NearPolygon(GraphNode<Polygon> node, Vector3 position)
        {
            return node.content.Contains(position) ? 0f : node.content.DistanceToBorder(position);
        }
    }
}

namespace Fentanor.AI.Navmesh
{
    /// <summary>
    /// The content of an edge between two polygons: the rank of the shared edge in each.
    /// </summary>
    public class PolygonEdgeConnection : Fentanor.Collections.Graph.IEdgeConnection
    {
        public int inputArcId;

        public int outputArcId;

        private Fentanor.Collections.Graph.IEdgeConnection _mirror = null;

        public PolygonEdgeConnection(int inputArcId, int outputArcId)
        {
            this.inputArcId = inputArcId;
            this.outputArcId = outputArcId;
        }

        public Fentanor.Collections.Graph.IEdgeConnection mirror
        {
            get { return _mirror; }
            set { _mirror = value; }
        }

        public Fentanor.Collections.Graph.IEdgeConnection Mirror()
        {
            // The mirror is built once and linked back, so Mirror().Mirror() is this same object.
            // Its ranks are swapped: (2, 5) mirrors to (5, 2).
            if (_mirror == null) _mirror = new PolygonEdgeConnection(outputArcId, inputArcId) { mirror = this };
            return _mirror;
        }
    }
}
