/*
 * Draws a flat ring on this object's mesh, built the first time Show is called and afterwards only
 * shown or hidden by enabling or disabling the MeshRenderer. Awake caches both required
 * components, so Show depends on Awake having already run, while Hide tolerates a renderer that is
 * still null.
 */
using UnityEngine;

namespace CyneTor.Type.Component
{
    [RequireComponent(typeof(MeshFilter))]
    [RequireComponent(typeof(MeshRenderer))]
    public class SoldierMarkerMonoBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Used as the full turn when spacing the ring's vertices around the circle.
        /// </summary>
        private static readonly float TWO_PI = 6.28f;
        /// <summary>
        /// Every ring vertex sits at this small local height above y = 0.
        /// </summary>
        private static readonly float OFFSET_Y = 0.01f;

        private MeshFilter _meshFilter;
        private MeshRenderer _meshRenderer;
        private Mesh _mesh;
        /// <summary>
        /// Number of angular steps around the ring; with 4 the ring has 8 vertices and 24 triangle
        /// indices.
        /// </summary>
        private int _inc = 4;
        private float _width = 0.15f;
        private float _radius = 1f;

        // ---------------------
        private void Awake()
        {
            _meshFilter = GetComponent<MeshFilter>();
            _meshRenderer = GetComponent<MeshRenderer>();
        }

        // ---------------------
        public void Show()
        {
            if (_mesh == null) { GenerateMesh(); }
            _meshRenderer.enabled = true;
        }

        public void Hide()
        {
            if (_meshRenderer != null) { _meshRenderer.enabled = false; }
        }

        // ---------------------
        private void GenerateMesh()
        {
            _mesh = new Mesh();
            _mesh.name = "Marker";

            int index = 0;
            // Two vertices per step: even indexes lie on the outer edge at _radius and odd ones on
            // the inner edge at _radius - _width, which is 1 and 0.85 with the defaults.
            var vertices = new Vector3[_inc * 2];
            for (int i = 0; i < _inc; i++)
            {
                float theta = i * TWO_PI / _inc;

                float ct = Mathf.Cos(theta);
                float st = Mathf.Sin(theta);

                vertices[index++] = new Vector3(ct * _radius, OFFSET_Y, st * _radius);
                vertices[index++] = new Vector3(ct * (_radius - _width), OFFSET_Y, st * (_radius - _width));
            }
            _mesh.vertices = vertices;

            index = 0;
            int[] indices = new int[_inc * 2 * 3];
            // Each pass joins step k (vertices i and i+1) to step k+1 (i+2 and i+3) with two
            // triangles; for _inc = 4, i takes 0, 2 and 4 and fills 18 indices.
            for (int i = 0; i < (_inc - 1) * 2; i += 2)
            {
                indices[index++] = i;
                indices[index++] = i + 1;
                indices[index++] = i + 2;

                indices[index++] = i + 1;
                indices[index++] = i + 3;
                indices[index++] = i + 2;
            }
            // The closing quad joins the last pair (6 and 7 when _inc = 4) back to the first pair
            // (0 and 1), filling the final 6 of the 24 indices.
            indices[index++] = vertices.Length - 2;
            indices[index++] = vertices.Length - 1;
            indices[index++] = 0;

            indices[index++] = vertices.Length - 1;
            indices[index++] = 1;
            indices[index++] = 0;
            _mesh.triangles = indices;

            _meshFilter.mesh = _mesh;
        }
    }
}
