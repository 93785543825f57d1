/*
 * Renders a bullet trail as a generated quad stretched toward an end point, scrolls its texture
 * every frame, and deactivates its GameObject once the scroll has run for the trail's lifetime.
 * SetPositions builds the four-vertex mesh or rewrites the existing one. OnEnable resets the timer
 * and offset and tints the renderer through a MaterialPropertyBlock according to criticalShot, so
 * criticalShot must be set before activation to affect the colour. Update uses the renderer and
 * property block cached in OnEnable and does nothing while isPaused is set.
 */
using UnityEngine;
using CyneTor.AiModule;
using CyneTor.Model;

namespace CyneTor.Type.FX
{
    [RequireComponent(typeof(MeshFilter))]
    [RequireComponent(typeof(MeshRenderer))]
    public class BulletBehaviour : MonoBehaviour
    {
        [HideInInspector]
        public bool isPaused;
        [HideInInspector]
        public float speed;
        [HideInInspector]
        public bool criticalShot;

        [SerializeField]
        private Color _criticalColor = Color.red;
        [SerializeField]
        private float _criticalWidth = 0.5f;

        private MaterialPropertyBlock _propertyBlock;
        private MeshFilter _meshFilter;
        private MeshRenderer _meshRenderer;

        public float width = 0.1f;
        private Vector4 _offset = new Vector4(1, 1, 0, 0); // (tilt_x, tilt_y, offset_x, offset_y)
        private float _distance;
        private float _elapsedTime;

        // ----------------------
        public void SetPositions(Vector3 startPosition, Vector3 endPosition, Vector3 offset)
        {
			// c runs from start to end, but the vertices are placed relative to the object's local
			// origin rather than at startPosition, so the near edge is centred on the origin.
			Vector3 c = endPosition - startPosition;
            _distance = c.magnitude;

            if (_meshFilter == null) { _meshFilter = GetComponent<MeshFilter>(); }

            // Generate mesh
            Mesh mesh = null;
            Vector3[] vertices = null;
            Vector2[] uvs = null;
            int[] indices = null;
            // The first call allocates fresh arrays; later calls read back and overwrite the
            // arrays of the existing mesh.
            if (_meshFilter.sharedMesh == null)
            {
                // create mesh into mesh filter
                mesh = new Mesh();
                mesh.name = "GeneratedBullet";
                vertices = new Vector3[4];
                uvs = new Vector2[4];
                indices = new int[6];
            }
            else
            {
                mesh = _meshFilter.mesh;
                vertices = mesh.vertices;
                uvs = mesh.uv;
                indices = mesh.triangles;
            }
            
            // Halved because the vertices straddle the centre line by plus and minus this amount:
            // width 0.1 gives 0.05 on each side, and the critical width 0.5 gives 0.25.
            float actualWidth = 0.5f * (criticalShot ? _criticalWidth : width);
            // Crossing up with the direction gives a horizontal perpendicular; if c is zero or
            // vertical, the result is a zero vector and the quad collapses.
            Vector3 v3 = Vector3.Cross(Vector3.up, Vector3.Normalize(c));
            Vector3 perpendicular = Vector3.Normalize(v3);

            vertices[0] = perpendicular * actualWidth;
            // Only the far edge adds offset and c, so offset shifts the far end while the near end
            // stays at the origin.
            vertices[1] = perpendicular * actualWidth + offset + c;
            vertices[2] = -perpendicular * actualWidth;
            vertices[3] = -perpendicular * actualWidth + offset + c;

            mesh.vertices = vertices;
            
            uvs[0] = new Vector2(0, 1);
            // U runs from 0 to distance / DIST_REF, so the texture repeats once per DIST_REF of
            // length; a distance of 2 × DIST_REF gives U = 2.
            uvs[1] = new Vector2(_distance / WeaponFxModule.DIST_REF, 1);
            uvs[2] = new Vector2(0, 0);
            uvs[3] = new Vector2(_distance / WeaponFxModule.DIST_REF, 0);
            
            mesh.uv = uvs;

            // Triangles (2,1,0) and (3,1,2) together cover the quad; their winding order decides
            // which side faces the camera.
            indices[0] = 2;
            indices[1] = 1;
            indices[2] = 0;

            indices[3] = 3;
            indices[4] = 1;
            indices[5] = 2;
            mesh.triangles = indices;

            _meshFilter.mesh = mesh;
        }

        // ----------------------
        public void OnEnable()
        {
            if (_meshRenderer == null) { _meshRenderer = GetComponent<MeshRenderer>(); }
            if (_propertyBlock == null) { _propertyBlock = new MaterialPropertyBlock(); }

            _elapsedTime = 0;
            _offset = new Vector4(1, 1, 0, 0);
            _meshRenderer.GetPropertyBlock(_propertyBlock);
            _propertyBlock.SetColor(ShaderModel.color, criticalShot ? _criticalColor : Color.white);
            _meshRenderer.SetPropertyBlock(_propertyBlock);
        }

        public void Update()
        {
            // Pausing freezes both the texture scroll and the lifetime countdown.
            if (isPaused) return;

            _meshRenderer.GetPropertyBlock(_propertyBlock);
            // Shifts the texture offset by speed / DIST_REF per second, which matches the U scale
            // above so the pattern moves speed world units per second.
            _offset.z -= Time.deltaTime * speed / WeaponFxModule.DIST_REF;
            _propertyBlock.SetVector(ShaderModel.mainTexParam, _offset);
            _meshRenderer.SetPropertyBlock(_propertyBlock);

            // The lifetime is (distance + DIST_REF) / speed, enough for the scroll to cross the
            // whole trail plus one extra texture repeat; with speed 0 the limit is infinite and
            // the object never deactivates itself.
            if (_elapsedTime >= (_distance + WeaponFxModule.DIST_REF) / speed)
            {
                gameObject.SetActive(false);
            }
            else
            {
                // Time is added only after the check, so deactivation happens on the first frame
                // after the limit is reached.
                _elapsedTime += Time.deltaTime;
            }
        }
    }
}
