// Stand-in for Unity's Gizmos, LineRenderer, Texture2D, LayerMask and Bounds: gizmos and line renderers are
// inert (nothing is drawn; a line renderer keeps its positions); a Texture2D keeps its pixels (render textures
// hold none, so ReadPixels reads nothing); LayerMask names the layers of a fixed table (Unity's built-in
// layers and the project's); Bounds is a box by its center and extents.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
    }

    public sealed class LineRenderer : Renderer
    {
        private List<Vector3> _positions = new List<Vector3>();

        public void SetVertexCount(int count)
        {
            while (_positions.Count < count) _positions.Add(Vector3.zero);
            if (_positions.Count > count) _positions.RemoveRange(count, _positions.Count - count);
        }

        public void SetWidth(float start, float end) { }

        public void SetPosition(int index, Vector3 position) { _positions[index] = position; }
    }

    public class Texture2D : Texture
    {
        private Color[] _pixels;

        private static Texture2D _white;

        /// <summary>A small all-white texture.</summary>
        public static Texture2D whiteTexture
        {
            get { return _white ?? (_white = new Texture2D(4, 4)); }
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color[width * height];
            for (int i = 0; i < _pixels.Length; i++) _pixels[i] = Color.white;
        }

        public Color GetPixel(int x, int y)
        {
            return _pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) _pixels[y * width + x] = color;
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }
    }

    public struct LayerMask
    {
        private static readonly string[] LAYERS = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "SandboxGround" };

        public int value;

        /// <summary>The layer index of a layer name, -1 for an unknown name.</summary>
        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(LAYERS, layerName);
        }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 min
        {
            get { return center - extents; }
            set { SetMinMax(value, max); }
        }

        public Vector3 max
        {
            get { return center + extents; }
            set { SetMinMax(min, value); }
        }

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            extents = (max - min) * 0.5f;
            center = min + extents;
        }
    }
}
