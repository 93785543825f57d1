/*
 * Builds a flat circular area mesh with three parts: a disc out to the inner radius, a ring band
 * up to radius, and a margin out to the extra radius. Setters only mark the mesh dirty.
 * InitializeMesh, run from Initialize and Reset, rebuilds the geometry only when the mesh is
 * dirty. Colour and texture are written to the material on every call.
 */
using CyneTor.Model;
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public abstract class AbstractCircleAreaFxBehaviour : AbstractAreaFxBehaviour
    {
        private static readonly string GENERATED_CIRCLE_AREA_MESH_NAME = "GeneratedCircleAreaMesh";

        [Space]
        [SerializeField]
        private Texture2D _innerIntensity;

        [SerializeField]
        private float _extraWidth;

        [SerializeField]
        private float _ringWidth = 0.1f;

        private int _inc = 32;

        private float _radius;

        public int inc
        {
            get
            {
                return _inc;
            }
            set
            {
                _inc = value;
                _isDirty = true;
            }
        }

        public float radius
        {
            get
            {
                return _radius;
            }
            set
            {
                _radius = value;
                _isDirty = true;
            }
        }

        protected override void InitializeMesh()
        {
            // With _radius 2, _ringWidth 0.1 and _extraWidth 0.5, the three circles sit at 1.9, 2
            // and 2.5, and their UV x values are 0.76, 0.8 and 1.
            float innerRadius = _radius - _ringWidth;
            float outerRadius = _radius;
            float extraRadius = _radius + _extraWidth;

            // MeshFilter.mesh returns this filter's own instance. An empty one is replaced by a
            // new named mesh and forced dirty, so it gets filled below.
            Mesh mesh = _meshFilter.mesh;
            if (mesh.vertexCount == 0)
            {
                mesh = new Mesh();
                mesh.name = GENERATED_CIRCLE_AREA_MESH_NAME;
                mesh.vertices = new Vector3[_inc * 5 + 5 + 1];
                mesh.uv = new Vector2[_inc * 5 + 5 + 1];
                mesh.triangles = new int[_inc * 15];
                _isDirty = true;
            }

            if (_isDirty)
            {
                // Clearing first lets the vertex count change when inc changes, without the old
                // triangle indices pointing past the new vertex array.
                mesh.Clear();
                Vector3[] vertices = new Vector3[_inc * 5 + 5 + 1];
                int vertexCpt = 0;
                vertices[vertexCpt++] = Vector3.zero;
                // Runs inc + 1 times, so the last step repeats angle 0 at 2π and closes the seam
                // with its own vertices. The inner and outer positions are each emitted twice so
                // the band can carry a different UV y from the disc and the margin beside it.
                for (int i = 0; i < _inc + 1; i++)
                {

                    float angle = i * 2.0f * Mathf.PI / _inc;
                    float cos = Mathf.Cos(angle);
                    float sin = Mathf.Sin(angle);
                    vertices[vertexCpt++] = new Vector3(cos * innerRadius, Y_OFFSET, sin * innerRadius);
                    vertices[vertexCpt++] = new Vector3(cos * innerRadius, Y_OFFSET, sin * innerRadius);
                    vertices[vertexCpt++] = new Vector3(cos * outerRadius, Y_OFFSET, sin * outerRadius);
                    vertices[vertexCpt++] = new Vector3(cos * outerRadius, Y_OFFSET, sin * outerRadius);
                    vertices[vertexCpt++] = new Vector3(cos * extraRadius, Y_OFFSET, sin * extraRadius);
                }
                mesh.vertices = vertices;

                Vector2[] uvs = new Vector2[_inc * 5 + 5 + 1];
                vertexCpt = 0;
                // UV x is the distance from the centre divided by extraRadius: 0 at the centre and
                // 1 at the rim. UV y is _alpha on the ring band and 0 elsewhere.
                uvs[vertexCpt++] = new Vector2(0f, 0f);
                for (int i = 0; i < _inc + 1; i++)
                {
                    uvs[vertexCpt++] = new Vector2(innerRadius / extraRadius, 0f);
                    uvs[vertexCpt++] = new Vector2(innerRadius / extraRadius, _alpha);
                    uvs[vertexCpt++] = new Vector2(outerRadius / extraRadius, _alpha);
                    uvs[vertexCpt++] = new Vector2(outerRadius / extraRadius, 0f);
                    uvs[vertexCpt++] = new Vector2(1f, 0f);
                }

                mesh.uv = uvs;

                int[] triangles = new int[_inc * 15];
                vertexCpt = 0;
                // Each segment uses base b = 5i + 1 and the next step's matching slots at b + 5.
                // It emits a fan triangle from the centre, two triangles across the band on the
                // _alpha copies, and two across the margin from the second outer copy to the rim.
                for (int i = 0; i < _inc; i++)
                {
                    triangles[vertexCpt++] = 0;
                    triangles[vertexCpt++] = i * 5 + 6;
                    triangles[vertexCpt++] = i * 5 + 1;
                    triangles[vertexCpt++] = i * 5 + 2;
                    triangles[vertexCpt++] = i * 5 + 7;
                    triangles[vertexCpt++] = i * 5 + 8;
                    triangles[vertexCpt++] = i * 5 + 8;
                    triangles[vertexCpt++] = i * 5 + 3;
                    triangles[vertexCpt++] = i * 5 + 2;
                    triangles[vertexCpt++] = i * 5 + 9;
                    triangles[vertexCpt++] = i * 5 + 10;
                    triangles[vertexCpt++] = i * 5 + 4;
                    triangles[vertexCpt++] = i * 5 + 10;
                    triangles[vertexCpt++] = i * 5 + 5;
                    triangles[vertexCpt++] = i * 5 + 4;
                }
                mesh.triangles = triangles;

                _meshFilter.mesh = mesh;
                _isDirty = false;
            }

            _meshRenderer.sharedMaterial.SetColor(ShaderModel.color, _color);
            _meshRenderer.sharedMaterial.SetTexture(ShaderModel.mainTex, _innerIntensity);
        }
    }

}
