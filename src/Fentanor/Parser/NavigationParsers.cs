using System.Collections.Generic;
using Fentanor.AI.Navmesh;
using Fentanor.Collection;
using Fentanor.Type.Shape;
using Json.Parser;
using UnityEngine;

namespace Fentanor.Parser
{
    /// <summary>
    /// Reads a navigation support: a JSON header { "key", "type": "mesh" | "graph" | "grid",
    /// "polygons": [ [point index, ...], ... ] (mesh: polygons sharing two points are bound),
    /// "edges": [a, b, ...] (graph, grid: pairs of point indices), "accessPoints": [point index, ...] }
    /// and its points as little-endian floats x, y, z in the bytes.
    /// </summary>
    public static class NavmeshParser
    {
        /// <summary>
        /// Points are read first because every index in the header refers to them, 12 bytes each.
        /// </summary>
        public static AbstractNavigationSupport Parse(JSON header, byte[] data)
        {
            List<Vector3> points = ReadPoints(data);
            string key = header.ToString("key");
            AbstractNavigationSupport support;
            // Any type other than "mesh" builds a point graph. Of those, only "grid" gives a
            // NavigationGrid; anything else gives a NavigationGraph.
            if (header.ToString("type") == "mesh")
            {
                var graph = new Graph<Polygon>();
                var polygons = new List<List<int>>();
                // Polygon k of the array becomes node k of the graph. Its corners are point
                // indices, taken in order.
                foreach (object item in (List<object>)header["polygons"])
                {
                    var indices = new List<int>();
                    foreach (object index in (List<object>)item) indices.Add(global::System.Convert.ToInt32(index));
                    polygons.Add(indices);
                    var corners = new Vector3[indices.Count];
                    for (int i = 0; i < corners.Length; i++) corners[i] = points[indices[i]];
                    graph.AddNode(new GraphNode<Polygon>(new Polygon(corners)));
                }
                // Each pair is tested once (b > a). For example, [0,1,2] and [2,1,3] share the
                // edge between points 1 and 2: arc 1 in the first polygon, arc 0 in the second.
                for (int a = 0; a < polygons.Count; a++)
                {
                    for (int b = a + 1; b < polygons.Count; b++)
                    {
                        int arcA = SharedArc(polygons[a], polygons[b]);
                        if (arcA < 0) continue;
                        // The cost of moving between two polygons is the distance between their
                        // centers.
                        graph.BindNodes(graph.Nodes[a], graph.Nodes[b], Vector3.Distance(graph.Nodes[a].content.center, graph.Nodes[b].content.center), new PolygonEdgeConnection(arcA, SharedArc(polygons[b], polygons[a])));
                    }
                }
                support = new NavigationMesh(key, graph);
            }
            else
            {
                var graph = new Graph<Vector3>();
                for (int i = 0; i < points.Count; i++) graph.AddNode(new GraphNode<Vector3>(points[i]));
                List<int> edges = header.ToIntList("edges");
                // Indices are read in pairs. A trailing odd index is ignored.
                for (int i = 0; i + 1 < edges.Count; i += 2) graph.BindNodes(graph.Nodes[edges[i]], graph.Nodes[edges[i + 1]], Vector3.Distance(points[edges[i]], points[edges[i + 1]]));
                support = header.ToString("type") == "grid" ? new NavigationGrid(key, graph) : new NavigationGraph(key, graph);
            }
            // An access point takes the position of the point at that index.
            foreach (int index in header.ToIntList("accessPoints")) support.accessPoints.Add(new AccessPoint { position = points[index] });
            return support;
        }

        /// <summary>
        /// The rank in a of the edge a shares with b, -1 when none.
        /// </summary>
        private static int SharedArc(List<int> a, List<int> b)
        {
            for (int i = 0; i < a.Count; i++)
            {
                // The last point wraps to the first: for [0,1,2], i = 2 tests points 2 and 0.
                if (b.Contains(a[i]) && b.Contains(a[(i + 1) % a.Count])) return i;
            }
            return -1;
        }

        internal static List<Vector3> ReadPoints(byte[] data)
        {
            var points = new List<Vector3>();
            // Null data gives no points. Trailing bytes short of a full 12-byte point are ignored.
            for (int i = 0; data != null && i + 12 <= data.Length; i += 12)
            {
                points.Add(new Vector3(global::System.BitConverter.ToSingle(data, i), global::System.BitConverter.ToSingle(data, i + 4), global::System.BitConverter.ToSingle(data, i + 8)));
            }
            return points;
        }

        internal static void ReadGrid(AbstractGridLayer layer, JSON header, IEnumerable<byte> data)
        {
            layer.key = header.ToString("key");
            List<float> origin = header.ToFloatList("origin");
            // The origin is kept only with exactly three values. Without "cellSize", the layer
            // keeps its own value.
            if (origin.Count == 3) layer.origin = new Vector3(origin[0], origin[1], origin[2]);
            if (header.fields.ContainsKey("cellSize")) layer.cellSize = header.ToFloat("cellSize");
            layer.width = header.ToInt("width");
            layer.depth = header.ToInt("depth");
            // Cells are appended to whatever the layer already holds.
            layer.cells.AddRange(data);
        }
    }

    /// <summary>
    /// Reads a logic layer: a JSON header { "key", "origin": [x, y, z], "cellSize", "width", "depth" } and a
    /// byte per cell, row by row.
    /// </summary>
    public static class LogicLayerParser
    {
        public static LogicLayer Parse(JSON header, List<byte> data)
        {
            var layer = new LogicLayer();
            NavmeshParser.ReadGrid(layer, header, data);
            return layer;
        }
    }

    /// <summary>
    /// Reads an occluder: the header of a logic layer and a byte per cell, non-zero where the view is blocked.
    /// </summary>
    public static class OccluderParser
    {
        public static Occluder Parse(JSON header, byte[] data)
        {
            var occluder = new Occluder();
            NavmeshParser.ReadGrid(occluder, header, data);
            return occluder;
        }
    }
}
