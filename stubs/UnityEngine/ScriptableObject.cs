// Stand-in for Unity's ScriptableObject: the base of data assets (configs, state machine behaviours). A data
// asset in the data folder is the file P.asset: a JSON object naming its class ("m_Script") and giving the
// values of its serialized fields.
using System;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        /// <summary>The data asset of the file: an instance of its class with its fields set from the file.</summary>
        internal static ScriptableObject Read(string file)
        {
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file)))
            {
                string script = document.RootElement.GetProperty("m_Script").GetString();
                System.Type type = null;
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) type = type ?? assembly.GetType(script);
                var asset = (ScriptableObject)Activator.CreateInstance(type);
                foreach (JsonProperty property in document.RootElement.EnumerateObject())
                {
                    FieldInfo field = type.GetField(property.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (field != null) field.SetValue(asset, JsonSerializer.Deserialize(property.Value.GetRawText(), field.FieldType));
                }
                return asset;
            }
        }
    }
}
