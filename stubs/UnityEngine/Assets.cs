// Stand-in for Unity's asset types that the code only holds and hands on: Sprite, Material and Shader
// keep what is set on them (a material's properties and keywords are read back); nothing is drawn.
// Shader.PropertyToID gives each property name one stable id.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot };
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();

        /// <summary>
        /// Every name gives a new Shader, even a name that no shader has; Unity's Shader.Find
        /// returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }

        /// <summary>The id of a shader property name: the same name always gives the same id.</summary>
        public static int PropertyToID(string name)
        {
            lock (_ids)
            {
                if (!_ids.TryGetValue(name, out int id))
                {
                    id = _ids.Count + 1;
                    _ids[name] = id;
                }
                return id;
            }
        }

        /// <summary>
        /// This is always true here; in Unity it is false when the shader cannot run on the current
        /// graphics device.
        /// </summary>
        public bool isSupported
        {
            get { return true; }
        }
    }

    public class Material : Object
    {
        internal readonly Dictionary<int, object> _properties = new Dictionary<int, object>();
        private readonly HashSet<string> _keywords = new HashSet<string>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        /// <summary>A copy of the material: its shader, properties, keywords and render queue.</summary>
        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            name = source.name;
            foreach (KeyValuePair<int, object> pair in source._properties) _properties[pair.Key] = pair.Value;
            _keywords.UnionWith(source._keywords);
        }

        public Shader shader { get; set; }

        public int renderQueue { get; set; } = 2000;

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return _properties.TryGetValue(Shader.PropertyToID("_MainTex"), out object value) ? value as Texture : null; }
            set { _properties[Shader.PropertyToID("_MainTex")] = value; }
        }

        /// <summary>
        /// This is true only after a value was set under that name; Unity instead answers whether
        /// the shader declares the property.
        /// </summary>
        public bool HasProperty(string name)
        {
            return _properties.ContainsKey(Shader.PropertyToID(name));
        }

        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { _properties[nameID] = value; }

        private Color GetColor(string name)
        {
            return _properties.TryGetValue(Shader.PropertyToID(name), out object value) && value is Color c ? c : Color.white;
        }

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { _properties[nameID] = value; }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }

        public float GetFloat(int nameID)
        {
            return _properties.TryGetValue(nameID, out object value) && value is float f ? f : 0f;
        }

        public void SetInt(int nameID, int value) { _properties[nameID] = (float)value; }
        public void SetVector(int nameID, Vector4 value) { _properties[nameID] = value; }
        public void SetTexture(int nameID, Texture value) { _properties[nameID] = value; }

        public void EnableKeyword(string keyword) { _keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { _keywords.Remove(keyword); }
    }
}
