using System.Collections.Generic;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.Collection;
using Json.Parser;
using UnityEngine;

namespace Fentanor.Parser
{
    /// <summary>
    /// Reads the symbols and values of the definition files. A value is an object with one field naming
    /// its type: {"var": name} (a variable), {"bool": b}, {"int": i}, {"float": f}, {"double": d},
    /// {"string": s}, {"vector2": [x, y]}, {"vector3": [x, y, z]}, {"quaternion": [x, y, z, w]},
    /// {"curve": [time, value, ...]}, or {"enum": key, "index": i} (an enum symbol registered under key).
    /// </summary>
    public static class SymbolParser
    {
        public static List<Symbol> ParseSymbols(JSON json, string key)
        {
            var symbols = new List<Symbol>();
            if (!json.fields.ContainsKey(key)) return symbols;
            List<JSON> items = json.ToJSONList(key);
            for (int i = 0; i < items.Count; i++) symbols.Add(ParseSymbol(items[i]));
            return symbols;
        }

        public static Symbol ParseSymbol(JSON json)
        {
            if (json == null || json.fields.Count == 0) return null;
            if (json.fields.ContainsKey("var")) return new Symbol { name = json.ToString("var") };
            global::System.Type type;
            object value = ParseValue(json, out type);
            return new Symbol { constant = true, value = value, type = type };
        }

        /// <summary>
        /// The typed value of a constant.
        /// </summary>
        public static object ParseValue(JSON json, out global::System.Type type)
        {
            if (json.fields.ContainsKey("bool")) { type = typeof(bool); return json.ToBoolean("bool"); }
            if (json.fields.ContainsKey("int")) { type = typeof(int); return json.ToInt("int"); }
            if (json.fields.ContainsKey("float")) { type = typeof(float); return json.ToFloat("float"); }
            if (json.fields.ContainsKey("double")) { type = typeof(double); return global::System.Convert.ToDouble(json["double"], global::System.Globalization.CultureInfo.InvariantCulture); }
            if (json.fields.ContainsKey("string")) { type = typeof(string); return json.ToString("string"); }
            if (json.fields.ContainsKey("vector2"))
            {
                List<float> v = json.ToFloatList("vector2");
                type = typeof(Vector2);
                return new Vector2(v[0], v[1]);
            }
            if (json.fields.ContainsKey("vector3"))
            {
                List<float> v = json.ToFloatList("vector3");
                type = typeof(Vector3);
                return new Vector3(v[0], v[1], v[2]);
            }
            if (json.fields.ContainsKey("quaternion"))
            {
                List<float> v = json.ToFloatList("quaternion");
                type = typeof(Quaternion);
                return new Quaternion(v[0], v[1], v[2], v[3]);
            }
            if (json.fields.ContainsKey("curve"))
            {
                List<float> v = json.ToFloatList("curve");
                var curve = new AnimationCurve();
                for (int i = 0; i + 1 < v.Count; i += 2) curve.AddKey(new Keyframe(v[i], v[i + 1]));
                type = typeof(AnimationCurve);
                return curve;
            }
            if (json.fields.ContainsKey("enum"))
            {
                AbstractEnumSymbol prototype = Provider<AbstractEnumSymbol>.instance.Get(json.ToString("enum"));
                if (prototype == null) throw new global::System.Exception("Unknown enum symbol '" + json.ToString("enum") + "'");
                AbstractEnumSymbol symbol = prototype.Clone();
                symbol.CurrentIndexEnum = json.ToInt("index");
                type = symbol.GetType();
                return symbol;
            }
            throw new global::System.Exception("Value of unknown type: " + string.Join(", ", json.fields.Keys));
        }

        /// <summary>
        /// The prototype registered under the key; its callers clone it.
        /// </summary>
        public static T Get<T>(string key) where T : class
        {
            T prototype = Provider<T>.instance.Get(key);
            if (prototype == null) throw new global::System.Exception("No " + typeof(T).Name + " registered under '" + key + "'");
            return prototype;
        }
    }
}
