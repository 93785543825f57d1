// Stand-in for Unity's rendering types (QualitySettings, RenderSettings, lightmaps and light probes, Camera,
// Mesh, MeshFilter, the renderers, MaterialPropertyBlock, Texture, RenderTexture, Graphics and their enums):
// inert holders that keep what is set on them; nothing is drawn. A camera projects points as a perspective
// camera does; a renderer's material is its own copy of the shared one from the first time it is read.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum MeshTopology
    {
        Triangles = 0,
        Quads = 2,
        Lines = 3,
        LineStrip = 4,
        Points = 5
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public enum RenderingPath
    {
        UsePlayerSettings = -1,
        VertexLit = 0,
        Forward = 1,
        DeferredShading = 3
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        ARGBHalf = 2,
        Default = 7
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public enum FogMode
    {
        Linear = 1,
        Exponential = 2,
        ExponentialSquared = 3
    }

    public enum LightmapsMode
    {
        NonDirectional = 0,
        CombinedDirectional = 1
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class RenderSettings
    {
        public static AmbientMode ambientMode { get; set; }
        public static Color ambientLight { get; set; }
        public static Color subtractiveShadowColor { get; set; }
        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static Color fogColor { get; set; } = Color.gray;
    }

    public sealed class LightProbes : Object
    {
        public SphericalHarmonicsL2[] bakedProbes { get; set; } = new SphericalHarmonicsL2[0];

        public int count
        {
            get { return bakedProbes.Length; }
        }
    }

    public static class LightmapSettings
    {
        public static LightProbes lightProbes { get; set; }
        public static LightmapsMode lightmapsMode { get; set; }
    }

    public sealed class Mesh : Object
    {
        /// <summary>
        /// The arrays are stored and handed back as they are, so writing into a returned array
        /// changes the mesh at once. Unity's getters return copies, which must be assigned back.
        /// </summary>
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Bounds bounds { get; set; }
        private int[] _indices = new int[0];
        private MeshTopology _topology;

        public int vertexCount
        {
            get { return vertices.Length; }
        }

        public int[] triangles
        {
            get { return _topology == MeshTopology.Triangles ? _indices : new int[0]; }
            set
            {
                _indices = value;
                _topology = MeshTopology.Triangles;
            }
        }

        public void Clear()
        {
            vertices = new Vector3[0];
            uv = new Vector2[0];
            colors = new Color[0];
            _indices = new int[0];
        }

        /// <summary>
        /// submesh and calculateBounds are ignored: there is one index list for the whole mesh and
        /// bounds stay as they were. Unity keeps a list per submesh and recomputes bounds when
        /// calculateBounds is true.
        /// </summary>
        public void SetIndices(int[] indices, MeshTopology topology, int submesh, bool calculateBounds = true)
        {
            _indices = indices;
            _topology = topology;
        }

        public int[] GetIndices(int submesh)
        {
            return _indices;
        }

        public MeshTopology GetTopology(int submesh)
        {
            return _topology;
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        /// <summary>The filter's mesh; a new empty one when none is set.</summary>
        public Mesh mesh
        {
            // With a shared mesh set, this returns that very mesh, so edits reach every filter
            // sharing it. Unity gives the filter its own copy of the shared mesh on first access.
            get { return sharedMesh ?? (sharedMesh = new Mesh()); }
            set { sharedMesh = value; }
        }
    }

    /// <summary>Per-renderer material values: what is set is read back.</summary>
    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, object> _values = new Dictionary<int, object>();

        public void Clear() { _values.Clear(); }
        public void SetFloat(string name, float value) { _values[Shader.PropertyToID(name)] = value; }
        public void SetFloat(int nameID, float value) { _values[nameID] = value; }
        public void SetColor(int nameID, Color value) { _values[nameID] = value; }
        public void SetVector(int nameID, Vector4 value) { _values[nameID] = value; }
        public void SetTexture(int nameID, Texture value) { _values[nameID] = value; }

        public float GetFloat(int nameID)
        {
            return _values.TryGetValue(nameID, out object value) && value is float f ? f : 0f;
        }
    }

    public class Renderer : Component
    {
        private readonly MaterialPropertyBlock _propertyBlock = new MaterialPropertyBlock();
        private bool _ownsMaterial;

        public bool enabled { get; set; } = true;
        public Bounds bounds { get; set; }
        public Material sharedMaterial { get; set; }

        public Material material
        {
            get
            {
                if (!_ownsMaterial && sharedMaterial != null)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    _ownsMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                _ownsMaterial = true;
            }
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.Clear();
            foreach (KeyValuePair<int, object> pair in _propertyBlock._values) properties._values[pair.Key] = pair.Value;
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            _propertyBlock.Clear();
            if (properties == null) return;
            foreach (KeyValuePair<int, object> pair in properties._values) _propertyBlock._values[pair.Key] = pair.Value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        /// <summary>
        /// Empty here because no trail points are kept. Unity removes all points of the trail.
        /// </summary>
        public void Clear()
        {
        }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public float lengthScale { get; set; } = 2f;
    }

    public class Projector : Behaviour
    {
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        /// <summary>The texture that ReadPixels reads from.</summary>
        public static RenderTexture active { get; set; }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }

        /// <summary>
        /// Each call makes a new texture. Unity reuses released temporaries of matching size and
        /// format from a pool.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            return new RenderTexture(width, height, depthBuffer, format);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            Destroy(temp);
        }

        public void DiscardContents()
        {
        }
    }

    public static class Graphics
    {
        /// <summary>
        /// Nothing is copied here, so dest keeps what it had. Unity renders source into dest,
        /// through mat when one is given.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1)
        {
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera current { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public int cullingMask { get; set; } = -1;
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
        public bool useOcclusionCulling { get; set; } = true;
        public bool allowHDR { get; set; } = true;
        public bool allowMSAA { get; set; } = true;
        public RenderTexture targetTexture { get; set; }
        public float fieldOfView { get; set; } = 60f;

        /// <summary>The first enabled camera of the active objects.</summary>
        public static Camera main
        {
            // The MainCamera tag is not checked here. Unity's Camera.main returns only an enabled
            // camera tagged MainCamera.
            get { return FindObjectOfType<Camera>(); }
        }

        public float aspect
        {
            get { return targetTexture != null ? (float)targetTexture.width / targetTexture.height : (float)Screen.width / Screen.height; }
        }

        private float pixelWidth
        {
            get { return targetTexture != null ? targetTexture.width : Screen.width; }
        }

        private float pixelHeight
        {
            get { return targetTexture != null ? targetTexture.height : Screen.height; }
        }

        /// <summary>Pixels from the bottom left, z the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f) * local.z;
            float halfWidth = halfHeight * aspect;
            return new Vector3((local.x / halfWidth + 1f) / 2f * pixelWidth, (local.y / halfHeight + 1f) / 2f * pixelHeight, local.z);
        }

        /// <summary>
        /// The ray starts at the camera's position. Unity's ray starts on the near clip plane.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float halfHeight = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            Vector3 local = new Vector3((position.x / pixelWidth * 2f - 1f) * halfHeight * aspect, (position.y / pixelHeight * 2f - 1f) * halfHeight, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }

        public void RenderDontRestore()
        {
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum AmbientMode
    {
        Skybox = 0,
        Trilight = 1,
        Flat = 3,
        Custom = 4
    }

    /// <summary>The 27 coefficients of a light probe.</summary>
    public struct SphericalHarmonicsL2
    {
        private float[] _coefficients;

        public void Clear()
        {
            _coefficients = new float[27];
        }
    }
}
