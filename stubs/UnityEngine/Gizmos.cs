// Stand-in for Unity's Gizmos, LineRenderer, Texture2D, LayerMask and Bounds: gizmos and line renderers are
// inert (nothing is drawn; a line renderer keeps its positions); a Texture2D keeps its pixels; Bounds is a
// box by its center and extents.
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
    }

    public struct LayerMask
    {
        public int value;
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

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
