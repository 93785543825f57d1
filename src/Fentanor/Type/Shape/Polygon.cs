using System.Collections.Generic;
using UnityEngine;

namespace Fentanor.Type.Shape
{
    /// <summary>
    /// A convex polygon of a navigation mesh, on the horizontal plane.
    /// </summary>
    public class Polygon
    {
        /// <summary>
        /// A single counter shared by every Polygon, so ids follow creation order across all
        /// meshes.
        /// </summary>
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
            // With no points, the center and bounds keep their zero defaults.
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
            // This is the average of the corners, not the area centroid; for uneven polygons the
            // two differ.
            center = sum / points.Count;
        }

        /// <summary>
        /// True when the position is inside the polygon (or on its border), seen from above, whichever its winding.
        /// </summary>
        public bool Contains(Vector3 position)
        {
            // The point is inside when it never lies strictly on both sides of the edges. Values
            // within 1e-5 of zero count as on the edge.
            bool left = false, right = false;
            for (int i = 0; i < points.Count; i++)
            {
                Vector3 edge = points[(i + 1) % points.Count] - points[i];
                Vector3 toPoint = position - points[i];
                float cross = FastMathf.CrossY(ref edge, ref toPoint);
                if (cross < -1e-5f) left = true;
                if (cross > 1e-5f) right = true;
            }
            // Fewer than three points never contain anything.
            return points.Count > 2 && !(left && right);
        }

        /// <summary>
        /// Horizontal distance from the position to the polygon's outline.
        /// </summary>
        public float DistanceToBorder(Vector3 position)
        {
            float best = float.PositiveInfinity;
            for (int i = 0; i < points.Count; i++)
            {
                Vector3 a = points[i], b = points[(i + 1) % points.Count];
                Vector2 ab = new Vector2(b.x - a.x, b.z - a.z), ap = new Vector2(position.x - a.x, position.z - a.z);
                // The projection is clamped to the segment. A zero-length edge measures to its
                // first point.
                float t = ab.sqrMagnitude > 0f ? Mathf.Clamp01(Vector2.Dot(ap, ab) / ab.sqrMagnitude) : 0f;
                best = Mathf.Min(best, Mathf.Sqrt((ap - ab * t).sqrMagnitude));
            }
            return best;
        }

        /// <summary>
        /// The middle of the edge from point arcId to the next one.
        /// </summary>
        public Vector3 GetArcCenter(int arcId)
        {
            // arcId wraps around: on a triangle, arc 3 is the edge from point 0 to point 1.
            return (points[arcId % points.Count] + points[(arcId + 1) % points.Count]) / 2f;
        }

        /// <summary>
        /// A random point inside: a random point of a random triangle of the fan from the first point.
        /// </summary>
        public Vector3 GetRandomPositionInsidePolygon()
        {
            if (points.Count < 3) return center;
            // Random.Range excludes its integer maximum, so with 4 points the triangle is 1 or 2,
            // and triangle + 1 stays within the list. Each triangle is equally likely, whatever
            // its area.
            int triangle = Random.Range(1, points.Count - 1);
            float u = Random.Range(0f, 1f);
            float v = Random.Range(0f, 1f);
            // A pair past the diagonal is reflected back into the triangle, which keeps the points
            // spread evenly over it.
            if (u + v > 1f)
            {
                u = 1f - u;
                v = 1f - v;
            }
            return points[0] + (points[triangle] - points[0]) * u + (points[triangle + 1] - points[0]) * v;
        }
    }
}
