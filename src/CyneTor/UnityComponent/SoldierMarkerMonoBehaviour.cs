/*
 * Shows or hides a flat ring mesh on the ground, building the mesh only on the first Show. Each of
 * _inc angle steps gives an outer vertex at _radius and an inner one at _radius − _width, and
 * neighbouring pairs are joined by two triangles.
 */
using UnityEngine;

namespace CyneTor.UnityComponent
{
    [RequireComponent(typeof(MeshFilter))]
    [RequireComponent(typeof(MeshRenderer))]
    public class SoldierMarkerMonoBehaviour : MonoBehaviour
    {
        private static readonly float TWO_PI = 6.28f;
        private static readonly float OFFSET_Y = 0.01f;

        private MeshFilter _meshFilter;
        private MeshRenderer _meshRenderer;
        private Mesh _mesh;

        /// <summary>
        /// With 4 steps the ring has four corners at angles 0, 1.57, 3.14 and 4.71, so it forms a
        /// square band of radius 1 and width 0.15.
        /// </summary>
        private int _inc = 4;
        private float _width = 0.15f;
        private float _radius = 1;

        private void Awake()
        {
            _meshFilter = GetComponent<MeshFilter>();
            _meshRenderer = GetComponent<MeshRenderer>();
        }

        /// <summary>
        /// The mesh is built once and reused by every later Show.
        /// </summary>
        public void Show()
        {
            if (_mesh == null)
                GenerateMesh();
            _meshRenderer.enabled = true;
        }

        public void Hide()
        {
            if (_meshRenderer != null)
                _meshRenderer.enabled = false;
        }

        private void GenerateMesh()
        {
            _mesh = new Mesh();
            _mesh.name = "Marker";

            var count = 0;
            // Vertices are interleaved: even indices lie on the outer edge and odd indices on the
            // inner edge.
            var vertices = new Vector3[_inc * 2];
            for (var i = 0; i < _inc; i++)
            {
                var angle = i * TWO_PI / _inc;
                var cos = Mathf.Cos(angle);
                var sin = Mathf.Sin(angle);
                vertices[count++] = new Vector3(cos * _radius, OFFSET_Y, sin * _radius);
                vertices[count++] = new Vector3(cos * (_radius - _width), OFFSET_Y, sin * (_radius - _width));
            }
            _mesh.vertices = vertices;

            count = 0;
            var triangles = new int[_inc * 2 * 3];
            // Each pass fills the quad between pairs i and i+2 with two triangles. With _inc = 4,
            // i takes 0, 2 and 4, giving 3 quads and 18 indices.
            for (var i = 0; i < (_inc - 1) * 2; i += 2)
            {
                triangles[count++] = i;
                triangles[count++] = i + 1;
                triangles[count++] = i + 2;
                triangles[count++] = i + 1;
                triangles[count++] = i + 3;
                triangles[count++] = i + 2;
            }

            // The closing quad joins the last pair (6, 7) back to the first (0, 1) and fills the
            // last 6 of the 24 indices.
            triangles[count++] = vertices.Length - 2;
            triangles[count++] = vertices.Length - 1;
            triangles[count++] = 0;
            triangles[count++] = vertices.Length - 1;
            triangles[count++] = 1;
            triangles[count++] = 0;
            _mesh.triangles = triangles;

            _meshFilter.mesh = _mesh;
        }

    }
}
