using System.Collections.Generic;
using UnityEngine;

namespace Fentanor.Type.Shape
{
    /// <summary>
    /// A convex polygon of a navigation mesh, on the horizontal plane.
    /// </summary>
    public class Polygon
    {
        private static int _nextId = 0;

        public int id = _nextId++;

        public List<Vector3> points = new List<Vector3>();

        public Vector3 center;

        public Vector3 min;

        public Vector3 max;

        public Polygon(Vector3[] points)
        {
            this.points.AddRange(points);
            ComputeEdgesData();
        }

        /// <summary>
        /// Computes the center and the bounds from the points.
        /// </summary>
        public void ComputeEdgesData()
        {
            if (points.Count == 0) return;
            Vector3 sum = Vector3.zero;
            min = points[0];
            max = points[0];
            for (int i = 0; i < points.Count; i++)
            {
                sum += points[i];
                min = new Vector3(Mathf.Min(min.x, points[i].x), Mathf.Min(min.y, points[i].y), Mathf.Min(min.z, points[i].z));
                max = new Vector3(Mathf.Max(max.x, points[i].x), Mathf.Max(max.y, points[i].y), Mathf.Max(max.z, points[i].z));
            }
            center = sum / points.Count;
        }

        /// <summary>
        /// True when the position is inside the polygon, seen from above.
        /// </summary>
        public bool Contains(Vector3 position)
        {
            for (int i = 0; i < points.Count; i++)
            {
                Vector3 a = points[i];
                Vector3 b = points[(i + 1) % points.Count];
                Vector3 edge = b - a;
                Vector3 toPoint = position - a;
                if (FastMathf.CrossY(ref edge, ref toPoint) < 0f) return false;
            }
            return points.Count > 2;
        }

        /// <summary>
        /// A random point inside: a random point of a random triangle of the fan from the first point.
        /// </summary>
        public Vector3 GetRandomPositionInsidePolygon()
        {
            if (points.Count < 3) return center;
            int triangle = Random.Range(1, points.Count - 1);
            float u = Random.Range(0f, 1f);
            float v = Random.Range(0f, 1f);
            if (u + v > 1f)
            {
                u = 1f - u;
                v = 1f - v;
            }
            return points[0] + (points[triangle] - points[0]) * u + (points[triangle + 1] - points[0]) * v;
        }
    }
}
