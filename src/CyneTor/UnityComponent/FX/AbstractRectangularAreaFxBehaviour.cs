/*
 * Builds a flat rectangular area mesh as a fixed grid of 11 columns across the width and 12 rows
 * along the length, then turns its length axis toward dir on Reset. Lines are duplicated at the
 * rectangle edge and at the inner border so the UVs can jump there. UV x holds a normalised
 * closeness to the outer boundary, and UV y marks the border frame. width, length and centered
 * mark the mesh dirty. The arrays keep a fixed size, so a rebuild rewrites them in place.
 */
using CyneTor.Model;
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public abstract class AbstractRectangularAreaFxBehaviour : AbstractAreaFxBehaviour
    {
        private static readonly string GENERATED_RECTANGULAR_AREA_MESH_NAME = "GeneratedRectangularAreaMesh";

        [Space]
        [SerializeField]
        private Texture2D _innerIntensity;

        [SerializeField]
        private float _extraWidth;

        [SerializeField]
        private float _borderWidth = 0.1f;

        private float _width;
        private float _length;
        /// <summary>
        /// When true, the rectangle spans -length/2 to length/2 on local z. When false, it starts
        /// at z = 0 and extends to length, so it reaches out from the object's origin.
        /// </summary>
        private bool _centered = true;

        public float width
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
                _isDirty = true;
            }
        }

        public float length
        {
            get
            {
                return _length;
            }
            set
            {
                _length = value;
                _isDirty = true;
            }
        }

        public bool centered
        {
            get
            {
                return _centered;
            }
            set
            {
                _centered = value;
                _isDirty = true;
            }
        }

        [HideInInspector]
        public Vector2 dir = Vector2.zero;

        public override void Reset()
        {
            base.Reset();
            // Runs after base.Reset, which has already rebuilt the mesh. The rotation maps local
            // +z onto (dir.x, 0, dir.y), so an uncentered rectangle extends from the origin along
            // dir.
            transform.localRotation = Quaternion.FromToRotation(Vector3.forward, new Vector3(dir.x, 0f, dir.y));
        }

        protected override void InitializeMesh()
        {
            Mesh mesh = _meshFilter.mesh;
            // An empty mesh is replaced by a new named one with 140 vertices and 438 triangle
            // indices. The dirty branch writes into the existing arrays, so it needs at least
            // those sizes.
            if (mesh.vertexCount == 0)
            {
                mesh = new Mesh();
                mesh.name = GENERATED_RECTANGULAR_AREA_MESH_NAME;
                mesh.vertices = new Vector3[12 * 11 + 8];
                mesh.uv = new Vector2[12 * 11 + 8];
                mesh.triangles = new int[73 * 2 * 3];
                _isDirty = true;
            }

            if (_isDirty)
            {
                float halfWidth = _width * 0.5f;
                float halfLength = _length * 0.5f;
                // Distance from the centre line to the outer edge across the width. It is the
                // common scale for both UV axes.
                float extraLength = halfWidth + _extraWidth;
                // Column x positions: outer margin, edge twice, inner border twice, centre, then
                // the same mirrored. Each duplicated pair shares a position but gets different
                // UVs.
                float[] xs = new float[] {
                    -halfWidth - _extraWidth,
                    -halfWidth,
                    -halfWidth,
                    -halfWidth + _borderWidth,
                    -halfWidth + _borderWidth,
                    0,
                    halfWidth - _borderWidth,
                    halfWidth - _borderWidth,
                    halfWidth,
                    halfWidth,
                    halfWidth + _extraWidth
                };
                // Row z positions follow the same plan, except that rows 5 and 6 sit halfWidth in
                // from each end. Example, centered with length 6, width 2, extra 0.5 and border
                // 0.1: -3.5, -3, -3, -2.9, -2.9, -2, 2, 2.9, 2.9, 3, 3, 3.5. Uncentered, every row
                // shifts by 3, so the edge row sits at 0.
                float[] zs = new float[] {
                    _centered ? -halfLength - _extraWidth : -_extraWidth,
                    _centered ? -halfLength : 0,
                    _centered ? -halfLength : 0,

                    _centered ? -halfLength + _borderWidth : _borderWidth,
                    _centered ? -halfLength + _borderWidth : _borderWidth,

                    _centered ? -halfLength - _extraWidth + extraLength : extraLength - _extraWidth,
                    _centered ? halfLength + _extraWidth - extraLength : _length + _extraWidth - extraLength,

                    _centered ? halfLength - _borderWidth : _length - _borderWidth,
                    _centered ? halfLength - _borderWidth : _length - _borderWidth,

                    _centered ? halfLength :_length,
                    _centered ? halfLength :_length,
                    _centered ? halfLength + _extraWidth : _length + _extraWidth,

                };

                // Vertex index is column * 12 + row, and the loop writes the first 132 of the 140
                // slots.
                Vector3[] vertices = mesh.vertices;
                int vertexCpt = 0;
                for (int i = 0; i < 11; i++)
                {
                    vertices[vertexCpt++] = new Vector3(xs[i], 0, zs[0]);
                    vertices[vertexCpt++] = new Vector3(xs[i], 0, zs[1]);
                    vertices[vertexCpt++] = new Vector3(xs[i], 0, zs[2]);
                    vertices[vertexCpt++] = new Vector3(xs[i], 0, zs[3]);
                    vertices[vertexCpt++] = new Vector3(xs[i], 0, zs[4]);
                    vertices[vertexCpt++] = new Vector3(xs[i], 0, zs[5]);
                    vertices[vertexCpt++] = new Vector3(xs[i], 0, zs[6]);
                    vertices[vertexCpt++] = new Vector3(xs[i], 0, zs[7]);
                    vertices[vertexCpt++] = new Vector3(xs[i], 0, zs[8]);
                    vertices[vertexCpt++] = new Vector3(xs[i], 0, zs[9]);
                    vertices[vertexCpt++] = new Vector3(xs[i], 0, zs[10]);
                    vertices[vertexCpt++] = new Vector3(xs[i], 0, zs[11]);
                }
                mesh.vertices = vertices;

                // Runs from 1 at the outer margin to 0 at the centre column, falling linearly with
                // distance from the outer edge over extraLength. With width 2, extra 0.5 and
                // border 0.1, extraLength is 1.5 and the values start 1, 0.667, 0.667, 0.6, 0.6,
                // 0. Min keeps the border value from going below 0 when extra plus border exceeds
                // extraLength.
                float[] uxs = new float[] {
                    1f,
                    1f - _extraWidth / extraLength,
                    1f - _extraWidth / extraLength,
                    1f - Mathf.Min(1f, (_extraWidth + _borderWidth) / extraLength),
                    1f - Mathf.Min(1f, (_extraWidth + _borderWidth) / extraLength),
                    0,
                    1f - Mathf.Min(1f, (_extraWidth + _borderWidth) / extraLength),
                    1f - Mathf.Min(1f, (_extraWidth + _borderWidth) / extraLength),
                    1f - _extraWidth / extraLength,
                    1f - _extraWidth / extraLength,
                    1f
                };
                // Uses the same scale along the length. Rows 5 and 6 reach 0 because they lie
                // extraLength from the outer ends.
                float[] uzs = new float[] {
                    1.0f,
                    1f - _extraWidth / extraLength,
                    1f - _extraWidth / extraLength,

                    1f - Mathf.Min(1f, (_extraWidth + _borderWidth) / extraLength),
                    1f - Mathf.Min(1f, (_extraWidth + _borderWidth) / extraLength),

                    0,
                    0,

                    1f - Mathf.Min(1f, (_extraWidth + _borderWidth) / extraLength),
                    1f - Mathf.Min(1f, (_extraWidth + _borderWidth) / extraLength),

                    1f - _extraWidth / extraLength,
                    1f - _extraWidth / extraLength,
                    1f
                };

                Vector2[] uvs = mesh.uv;
                vertexCpt = 0;
                // UV x takes the larger of the column and row values, so it follows whichever
                // outer edge is nearer. UV y is 1 inside the frame between the rectangle edge and
                // the inner border: rows 2, 3, 8 and 9 across columns 2 to 8, and rows 4 to 7 only
                // in columns 2, 3, 7 and 8. It is 0 in the margin and the interior.
                for (int i = 0; i < 11; i++)
                {
                    uvs[vertexCpt++] = new Vector2(Mathf.Max(uxs[i], uzs[0]), 0);
                    uvs[vertexCpt++] = new Vector2(Mathf.Max(uxs[i], uzs[1]), 0);
                    uvs[vertexCpt++] = new Vector2(Mathf.Max(uxs[i], uzs[2]), i >= 2 && i <= 8 ? 1 : 0);
                    uvs[vertexCpt++] = new Vector2(Mathf.Max(uxs[i], uzs[3]), i >= 2 && i <= 8 ? 1 : 0);
                    uvs[vertexCpt++] = new Vector2(Mathf.Max(uxs[i], uzs[4]), i == 2 || i == 3 || i == 7 || i == 8 ? 1 : 0);
                    uvs[vertexCpt++] = new Vector2(Mathf.Max(uxs[i], uzs[5]), i == 2 || i == 3 || i == 7 || i == 8 ? 1 : 0);
                    uvs[vertexCpt++] = new Vector2(Mathf.Max(uxs[i], uzs[6]), i == 2 || i == 3 || i == 7 || i == 8 ? 1 : 0);
                    uvs[vertexCpt++] = new Vector2(Mathf.Max(uxs[i], uzs[7]), i == 2 || i == 3 || i == 7 || i == 8 ? 1 : 0);
                    uvs[vertexCpt++] = new Vector2(Mathf.Max(uxs[i], uzs[8]), i >= 2 && i <= 8 ? 1 : 0);
                    uvs[vertexCpt++] = new Vector2(Mathf.Max(uxs[i], uzs[9]), i >= 2 && i <= 8 ? 1 : 0);
                    uvs[vertexCpt++] = new Vector2(Mathf.Max(uxs[i], uzs[10]), 0);
                    uvs[vertexCpt++] = new Vector2(Mathf.Max(uxs[i], uzs[11]), 0);
                }
                mesh.uv = uvs;

                // Quads are built in strips between neighbouring columns, one quad per row pair.
                // Strips between columns that share a position (1–2, 3–4, 6–7 and 8–9) are left
                // out, so the edges meet on separate vertices with their own UVs. Six strips of 11
                // quads write 396 of the 438 indices.
                int[] triangles = mesh.triangles;
                vertexCpt = 0;

                // The default pattern splits a quad along the diagonal from (column, row + 1) to
                // (column + 1, row). This bottom-left corner quad, and the three written the same
                // way from vertices 52, 66 and 118, use the other diagonal. In each of these four,
                // that diagonal runs through the points where the column and row UV values are
                // equal.
                triangles[vertexCpt++] = 0;
                triangles[vertexCpt++] = 1;
                triangles[vertexCpt++] = 13;
                triangles[vertexCpt++] = 13;
                triangles[vertexCpt++] = 12;
                triangles[vertexCpt++] = 0;

                for (int i = 1; i < 11; i++)
                {
                    triangles[vertexCpt++] = i;
                    triangles[vertexCpt++] = i + 1;
                    triangles[vertexCpt++] = i + 12;
                    triangles[vertexCpt++] = i + 12;
                    triangles[vertexCpt++] = i + 1;
                    triangles[vertexCpt++] = i + 13;
                }

                for (int i = 0; i < 11; i++)
                {
                    triangles[vertexCpt++] = 24 + i;
                    triangles[vertexCpt++] = 24 + i + 1;
                    triangles[vertexCpt++] = 24 + i + 12;
                    triangles[vertexCpt++] = 24 + i + 12;
                    triangles[vertexCpt++] = 24 + i + 1;
                    triangles[vertexCpt++] = 24 + i + 13;
                }
                for (int i = 0; i < 4; i++)
                {
                    triangles[vertexCpt++] = 48 + i;
                    triangles[vertexCpt++] = 48 + i + 1;
                    triangles[vertexCpt++] = 48 + i + 12;
                    triangles[vertexCpt++] = 48 + i + 12;
                    triangles[vertexCpt++] = 48 + i + 1;
                    triangles[vertexCpt++] = 48 + i + 13;
                }
                // Quad between columns 4 and 5 at rows 4–5. Its diagonal runs from the inner
                // border corner to the end of the centre spine at row 5.
                triangles[vertexCpt++] = 52;
                triangles[vertexCpt++] = 53;
                triangles[vertexCpt++] = 65;
                triangles[vertexCpt++] = 65;
                triangles[vertexCpt++] = 64;
                triangles[vertexCpt++] = 52;
                for (int i = 5; i < 11; i++)
                {
                    triangles[vertexCpt++] = 48 + i;
                    triangles[vertexCpt++] = 48 + i + 1;
                    triangles[vertexCpt++] = 48 + i + 12;
                    triangles[vertexCpt++] = 48 + i + 12;
                    triangles[vertexCpt++] = 48 + i + 1;
                    triangles[vertexCpt++] = 48 + i + 13;
                }
                for (int i = 0; i < 6; i++)
                {
                    triangles[vertexCpt++] = 60 + i;
                    triangles[vertexCpt++] = 60 + i + 1;
                    triangles[vertexCpt++] = 60 + i + 12;
                    triangles[vertexCpt++] = 60 + i + 12;
                    triangles[vertexCpt++] = 60 + i + 1;
                    triangles[vertexCpt++] = 60 + i + 13;
                }
                // Same for columns 5–6 at rows 6–7, from the spine's other end to the opposite
                // inner border corner.
                triangles[vertexCpt++] = 66;
                triangles[vertexCpt++] = 67;
                triangles[vertexCpt++] = 79;
                triangles[vertexCpt++] = 79;
                triangles[vertexCpt++] = 78;
                triangles[vertexCpt++] = 66;
                for (int i = 7; i < 11; i++)
                {
                    triangles[vertexCpt++] = 60 + i;
                    triangles[vertexCpt++] = 60 + i + 1;
                    triangles[vertexCpt++] = 60 + i + 12;
                    triangles[vertexCpt++] = 60 + i + 12;
                    triangles[vertexCpt++] = 60 + i + 1;
                    triangles[vertexCpt++] = 60 + i + 13;
                }
                for (int i = 0; i < 11; i++)
                {
                    triangles[vertexCpt++] = 84 + i;
                    triangles[vertexCpt++] = 84 + i + 1;
                    triangles[vertexCpt++] = 84 + i + 12;
                    triangles[vertexCpt++] = 84 + i + 12;
                    triangles[vertexCpt++] = 84 + i + 1;
                    triangles[vertexCpt++] = 84 + i + 13;
                }
                for (int i = 0; i < 10; i++)
                {
                    triangles[vertexCpt++] = 108 + i;
                    triangles[vertexCpt++] = 108 + i + 1;
                    triangles[vertexCpt++] = 108 + i + 12;
                    triangles[vertexCpt++] = 108 + i + 12;
                    triangles[vertexCpt++] = 108 + i + 1;
                    triangles[vertexCpt++] = 108 + i + 13;
                }

                // Top-right outer corner quad, flipped like the bottom-left one at vertex 0.
                triangles[vertexCpt++] = 118;
                triangles[vertexCpt++] = 119;
                triangles[vertexCpt++] = 131;
                triangles[vertexCpt++] = 131;
                triangles[vertexCpt++] = 130;
                triangles[vertexCpt++] = 118;

                mesh.triangles = triangles;
                // Fixed 30-unit bounds around the local origin replace the bounds computed from
                // the vertices. Culling uses them whatever the width and length are.
                mesh.bounds = new Bounds(Vector3.zero, Vector3.one * 30);
                _meshFilter.mesh = mesh;
                _isDirty = false;
            }
            _meshRenderer.sharedMaterial.SetColor(ShaderModel.color, _color);
            _meshRenderer.sharedMaterial.SetTexture(ShaderModel.mainTex, _innerIntensity);
        }
    }

}
