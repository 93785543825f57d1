/*
 * Base for ground-area effects drawn on a mesh that each subclass generates in InitializeMesh.
 * Initialize must cache the renderer next to the mesh filter before building the mesh, because
 * InitializeMesh writes to that renderer's material. Reset moves the object by the offset and runs
 * InitializeMesh again. Setters raise _isDirty so that the next InitializeMesh regenerates the
 * geometry.
 */
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public abstract class AbstractAreaFxBehaviour : AbstractInGameFxBehaviour
    {
        protected static readonly float Y_OFFSET = 0.005f;

        [SerializeField]
        protected MeshFilter _meshFilter;

        protected MeshRenderer _meshRenderer;

        public Vector3 offset
        {
            get
            {
                return _offset;
            }
            set
            {
                _offset = value;
                _isDirty = true;
            }
        }

        protected abstract void InitializeMesh();

        [Space][SerializeField]
        protected Color _color = Color.white;

        [Range(0f, 1f)][SerializeField]
        protected float _alpha = 0.25f;

        protected Vector3 _offset = Vector3.zero;

        /// <summary>
        /// Starts true so the first InitializeMesh call builds the geometry.
        /// </summary>
        protected bool _isDirty = true;

        public override void Initialize()
        {
            _meshRenderer = _meshFilter.GetComponent<MeshRenderer>();
            InitializeMesh();
        }

        public override void Reset()
        {
            base.Reset();
            // Only the x and z parts of the offset are applied, so the area stays on its plane.
            transform.localPosition += new Vector3(_offset.x, 0f, _offset.z);
            InitializeMesh();
        }
    }
}
