// Stand-in for the third-party JSON parser library (namespace Json.Parser) that the game's extension
// (CyneTor-thirdparty/JSONParser/Extension) and the game's loaders read their data files with;
// it reads the text with Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Json.Parser
{
	/**
	 * A JSON object read from text: its fields by key, with typed accessors.
	 * Lenient: a missing key gives the type's default (0, "", empty list, null JSON),
	 * numbers may come as strings, booleans as true/false or 0/1.
	 * Nested objects are JSON, arrays are List<object>, numbers long or double.
	 */
	public class JSON : IDisposable
	{
		private Dictionary<string, object> _fields = new Dictionary<string, object>();
		public Dictionary<string, object> fields { get { return _fields; } }

		public object this[string key]
		{
			get
			{
				object value;
				return _fields.TryGetValue(key, out value) ? value : null;
			}
		}

		public static JSON CreateFromText(string text)
		{
			using (JsonTextReader reader = new JsonTextReader(new StringReader(text)))
			{
				reader.DateParseHandling = DateParseHandling.None;
				return (JSON)Read(JObject.Load(reader));
			}
		}

		private static object Read(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					JSON json = new JSON();
					foreach (JProperty property in ((JObject)token).Properties())
						json._fields[property.Name] = Read(property.Value);
					return json;
				case JTokenType.Array:
					List<object> list = new List<object>();
					foreach (JToken item in (JArray)token)
						list.Add(Read(item));
					return list;
				default:
					return ((JValue)token).Value;
			}
		}

		public string ToString(string key)
		{
			return Text(this[key]);
		}

		public int ToInt(string key)
		{
			return (int)Number(this[key]);
		}

		public uint ToUInt(string key)
		{
			return (uint)Number(this[key]);
		}

		public float ToFloat(string key)
		{
			return (float)Number(this[key]);
		}

		public bool ToBoolean(string key)
		{
			object value = this[key];
			if (value is bool)
				return (bool)value;
			if (value is string && bool.TryParse((string)value, out bool parsed))
				return parsed;
			return Number(value) != 0;
		}

		public JSON ToJSON(string key)
		{
			return this[key] as JSON;
		}

		public List<JSON> ToJSONList(string key)
		{
			return ToList(key, item => item as JSON);
		}

		public List<int> ToIntList(string key)
		{
			return ToList(key, item => (int)Number(item));
		}

		public List<uint> ToUIntList(string key)
		{
			return ToList(key, item => (uint)Number(item));
		}

		public List<float> ToFloatList(string key)
		{
			return ToList(key, item => (float)Number(item));
		}

		public List<string> ToStringList(string key)
		{
			return ToList(key, Text);
		}

		private List<T> ToList<T>(string key, Func<object, T> convert)
		{
			List<T> result = new List<T>();
			List<object> items = this[key] as List<object>;
			if (items != null)
			{
				for (int i = 0; i < items.Count; i++)
					result.Add(convert(items[i]));
			}
			return result;
		}

		/**
		 * Numbers stringify exactly: integers in full, others with the fewest digits that read back the same.
		 */
		private static string Text(object value)
		{
			if (value is double)
			{
				double d = (double)value;
				if (d == Math.Floor(d) && Math.Abs(d) < 9e18)
					return ((long)d).ToString(CultureInfo.InvariantCulture);
				return d.ToString("R", CultureInfo.InvariantCulture);
			}
			if (value is bool)
				return (bool)value ? "true" : "false";
			return Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
		}

		private static double Number(object value)
		{
			if (value is long)
				return (long)value;
			if (value is double)
				return (double)value;
			if (value is bool)
				return (bool)value ? 1 : 0;
			if (value is string && double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out double parsed))
				return parsed;
			return 0;
		}

		public void Dispose()
		{
			_fields.Clear();
		}
	}
}
