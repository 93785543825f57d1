// Stand-in for Unity's asset types that the code only holds and hands on: Sprite, Material and Shader
// keep what is set on them; nothing is drawn.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
    }

    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Shader shader { get; set; }

        private System.Collections.Generic.Dictionary<string, Color> _colors = new System.Collections.Generic.Dictionary<string, Color>();

        public void SetColor(string name, Color value)
        {
            _colors[name] = value;
        }

        public Color GetColor(string name)
        {
            return _colors.TryGetValue(name, out Color value) ? value : Color.black;
        }
    }
}
