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

        public void SetColor(string name, Color value)
        {
        }
    }
}
