/*
 * Draws one ground-level band from a main position toward each assisting position, and places a
 * marker object at each of those points. The positions and the threshold are set through
 * properties that mark the mesh dirty; InitializeMesh rebuilds the vertex, UV, colour and triangle
 * arrays only while it is dirty. Reset lifts every position slightly and creates or reuses the
 * markers, Stop clears the positions and destroys all markers, and Pause and Resume forward to any
 * particle systems on the markers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public class FireSupportDurationFxBehaviour : AbstractAreaFxBehaviour
    {
        [Space]
        [SerializeField] private GameObject _mainPositionPrefab = null;
        [SerializeField] private GameObject _assistingPositionPrefab = null;

        private GameObject _mainPositionGameObject = null;
        private int _fireSupportThreshold = 0;
        /// <summary>
        /// Marker objects kept in the same order as _assistingPositions, one per position.
        /// </summary>
        private List<GameObject> _assistingPositionGameObjects = new List<GameObject>();

        private static readonly string GENERATED_DOUBLE_QUAD_MESH_NAME = "GeneratedMultipleQuads";
        private static readonly float WIDTH = 0.25f;
        private static readonly float OFFSET_Y = 0.1f;

        private Vector3 _mainPosition = Vector3.zero;
        private List<Vector3> _assistingPositions = new List<Vector3>();

        /// <summary>
        /// Changing the main position only marks the mesh dirty; the mesh is rebuilt on the next
        /// InitializeMesh call.
        /// </summary>
        public Vector3 mainPosition
        {
            get => _mainPosition;
            set
            {
                _mainPosition = value;
                _isDirty = true;
            }
        }

        /// <summary>
        /// The list is stored by reference, so the y lift in Reset and the Clear in Stop act on the
        /// caller's own list.
        /// </summary>
        public List<Vector3> assistingPositions
        {
            get => _assistingPositions;
            set
            {
                _assistingPositions = value;
                _isDirty = true;
            }
        }

        /// <summary>
        /// Unlike the position setters, this one rebuilds the mesh at once, using the positions set
        /// so far.
        /// </summary>
        public int fireSupportThreshold
        {
            get => _fireSupportThreshold;
            set
            {
                _fireSupportThreshold = value;
                _isDirty = true;

                InitializeMesh();
            }
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void InitializeMesh()
        {
            Mesh mesh = _meshFilter.mesh;

            // A new mesh always forces a rebuild, even if no property changed.
            if (mesh.vertexCount == 0)
            {
                mesh = new Mesh();
                mesh.name = GENERATED_DOUBLE_QUAD_MESH_NAME;

                _isDirty = true;
            }

            // Clear runs on every rebuild; when there are no assisting positions the mesh is left
            // empty and _isDirty stays true, so the next call tries again.
            if (_isDirty)
            {
                mesh.Clear();

                int assistingPositionsCount = _assistingPositions.Count;

                if (assistingPositionsCount > 0)
                {
                    Vector3[] vertices = new Vector3[assistingPositionsCount * 4];
                    Vector2[] uvs = new Vector2[assistingPositionsCount * 4];
                    Color[] colors = new Color[assistingPositionsCount * 4];
                    int[] triangles = new int[assistingPositionsCount * 6];

                    int index = 0;

                    for (int i = 0; i < assistingPositionsCount; ++i)
                    {
                        // Vertices are relative to the main position. If an assisting position
                        // equals the main one, direction normalizes to zero and the band shrinks
                        // to nothing.
                        Vector3 relativePosition = _assistingPositions[i] - _mainPosition;

                        Vector3 direction = Vector3.Normalize(relativePosition);
                        // Crossing up with the direction gives a horizontal side vector; for main
                        // (0,0,0) and assisting (4,0,0) it is (0,0,-1).
                        Vector3 perpendicular = Vector3.Normalize(Vector3.Cross(Vector3.up, direction));

                        // The half-width grows with the threshold: 0.25 at threshold 0 and 0.75 at
                        // threshold 2.
                        perpendicular *= WIDTH * (_fireSupportThreshold + 1);

                        // Each band is trimmed by 0.5 at both ends, so the example above spans x
                        // 0.5 to 3.5 and z -0.25 to 0.25.
                        vertices[index] = perpendicular + direction * 0.5f;
                        uvs[index] = new Vector2(0, 0);
                        colors[index++] = _color;

                        vertices[index] = -perpendicular + direction * 0.5f;
                        uvs[index] = new Vector2(0, 1);
                        colors[index++] = _color;

                        vertices[index] = perpendicular + relativePosition - direction * 0.5f;
                        uvs[index] = new Vector2(1, 0);
                        colors[index++] = _color;

                        vertices[index] = -perpendicular + relativePosition - direction * 0.5f;
                        uvs[index] = new Vector2(1, 1);
                        colors[index++] = _color;
                    }

                    index = 0;

                    // Two triangles per band, (b, b+1, b+2) and (b+3, b+2, b+1) with b = i*4,
                    // matching the four-vertex layout written above.
                    for (int i = 0; i < assistingPositionsCount; ++i)
                    {
                        triangles[index++] = i * 4;
                        triangles[index++] = i * 4 + 1;
                        triangles[index++] = i * 4 + 2;
                        triangles[index++] = i * 4 + 3;
                        triangles[index++] = i * 4 + 2;
                        triangles[index++] = i * 4 + 1;
                    }

                    mesh.vertices = vertices;
                    mesh.uv = uvs;
                    mesh.colors = colors;
                    mesh.triangles = triangles;

                    _meshFilter.mesh = mesh;

                    // The flag is cleared only after a successful build with at least one band.
                    _isDirty = false;
                }
            }
        }

        public override void Reset()
        {
            // The threshold is set to 0 through the field, so no rebuild runs before base.Reset.
            _fireSupportThreshold = 0;
            base.Reset();

            transform.rotation = Quaternion.identity;

            if (_mainPositionGameObject == null)
            {
                _mainPositionGameObject = Instantiate(_mainPositionPrefab, transform);
            }

            // Main and assisting positions get the same lift, so the relative vectors used for the
            // mesh do not change.
            _mainPosition.y += OFFSET_Y;
            _mainPositionGameObject.transform.position = _mainPosition;

            int assistingPositionsCount = _assistingPositions.Count;

            // When the count differs, every old marker is destroyed and the full set is created
            // again below; when it matches, the existing markers are moved.
            if (_assistingPositionGameObjects.Count != assistingPositionsCount)
            {
                int size = _assistingPositionGameObjects.Count;

                for (int i = 0; i < size; ++i)
                {
                    Destroy(_assistingPositionGameObjects[i]);
                }

                _assistingPositionGameObjects.Clear();
            }

            for (int i = 0; i < assistingPositionsCount; ++i)
            {
                GameObject gameObject = null;

                if (i >= _assistingPositionGameObjects.Count)
                {
                    gameObject = Instantiate(_assistingPositionPrefab, transform);
                    _assistingPositionGameObjects.Add(gameObject);
                }
                else
                {
                    gameObject = _assistingPositionGameObjects[i];
                }

                // The lifted value is written back into the list, so calling Reset again without
                // new positions lifts them once more.
                Vector3 assistingPosition = _assistingPositions[i];
                assistingPosition.y += OFFSET_Y;
                _assistingPositions[i] = assistingPosition;

                gameObject.transform.position = _assistingPositions[i];
            }
        }

        public override void Stop()
        {
            base.Stop();

            _mainPosition = Vector3.zero;
            _assistingPositions.Clear();

            // The main marker is destroyed here and is created again only on a later Reset that
            // finds the field null.
            Destroy(_mainPositionGameObject);

            int size = _assistingPositionGameObjects.Count;

            for (int i = 0; i < size; ++i)
            {
                Destroy(_assistingPositionGameObjects[i]);
            }

            _assistingPositionGameObjects.Clear();
        }

        public override void Pause()
        {
            // Markers without a ParticleSystem are skipped; Pause(true) also pauses child systems.
            ParticleSystem PS = _mainPositionGameObject.GetComponent<ParticleSystem>();

            if (PS != null)
            {
                PS.Pause(true);
            }

            int count = _assistingPositionGameObjects.Count;

            for (int i = 0; i < count; ++i)
            {
                PS = _assistingPositionGameObjects[i].GetComponent<ParticleSystem>();

                if (PS != null)
                {
                    PS.Pause(true);
                }
            }
        }

        public override void Resume()
        {
            ParticleSystem PS = _mainPositionGameObject.GetComponent<ParticleSystem>();

            if (PS != null)
            {
                PS.Play(true);
            }

            int count = _assistingPositionGameObjects.Count;

            for (int i = 0; i < count; ++i)
            {
                PS = _assistingPositionGameObjects[i].GetComponent<ParticleSystem>();

                if (PS != null)
                {
                    PS.Play(true);
                }
            }
        }
    }
}
