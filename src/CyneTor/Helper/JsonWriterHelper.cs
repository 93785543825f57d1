/*
 * Builds JSON text by concatenating strings, one member at a time. Each helper emits a key with a
 * scalar, array or object. Unless lastLine is true, it also adds a trailing comma and
 * WriterHelper.EOL, so callers pass lastLine on each object's final member. CreateObject wraps
 * member lines built this way. CopyObjectFromJson and FormatSerializedConfig parse with Json.NET.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace CyneTor.Helper
{
    public static class JsonWriterHelper
    {
        public static string CreateLine(string key, string value, bool lastLine = false)
        {
            // String values are quoted. Example: ("id", "x") gives "id" : "x", followed by EOL,
            // and with lastLine it ends at the closing quote.
            return "\"" + key + "\" : " + "\"" + value + (!lastLine ? "\"," + WriterHelper.EOL : "\"");
        }

        public static string CreateLine(string key, int value, bool lastLine = false)
        {
            return "\"" + key + "\" : " + value + (!lastLine ? "," + WriterHelper.EOL : string.Empty);
        }

        public static string CreateLine(string key, bool value, bool lastLine = false)
        {
            // bool.ToString gives True or False, so lowering is needed to get JSON's true and
            // false.
            return "\"" + key + "\" : " + value.ToString().ToLower() + (!lastLine ? "," + WriterHelper.EOL : string.Empty);
        }

        public static string CreateLine(string key, float value, bool lastLine = false)
        {
            // Invariant culture keeps a dot as the decimal separator, giving 1.5 rather than 1,5
            // under some locales.
            return "\"" + key + "\" : " + value.ToString(System.Globalization.CultureInfo.InvariantCulture) + (!lastLine ? "," + WriterHelper.EOL : string.Empty);
        }

        public static string CreateLine(string key, uint value, bool lastLine = false)
        {
            return "\"" + key + "\" : " + value + (!lastLine ? "," + WriterHelper.EOL : string.Empty);
        }

        /// <summary>
        /// Elements are written through their string conversion with no quotes, so string elements
        /// must already be JSON values. An empty list gives an opening and a closing bracket on
        /// separate lines.
        /// </summary>
        public static string CreateArray<T>(string key, List<T> values, bool lastLine = false)
        {
            string arrayAsText = "\"" + key + "\": [" + WriterHelper.EOL;

            for (int i = 0; i < values.Count; i++)
            {
                arrayAsText += values[i] + (i < values.Count - 1 ? "," + WriterHelper.EOL : WriterHelper.EOL);
            }

            arrayAsText += "]";
            if(!lastLine)
            {
                arrayAsText += "," + WriterHelper.EOL;
            }

            return arrayAsText;
        }

        public static string CreateObject(string key, string value, bool lastLine = false)
        {
            // An empty key yields an object without a name.
            string objectAsText = string.CompareOrdinal(key, string.Empty) != 0 ? 
                                                                "\"" + key + "\"" + ": {" + WriterHelper.EOL: 
                                                                "{" + WriterHelper.EOL;
            objectAsText += value + WriterHelper.EOL;
            objectAsText += "}";
            if (!lastLine)
            {
                objectAsText += "," + WriterHelper.EOL;
            }

            return objectAsText;
        }

        public static string CopyObjectFromJson(string key, string jsonText, string childKey, bool lastLine = false)
        {
            JObject semesterConfigsAsJson = JObject.Parse(jsonText);

            semesterConfigsAsJson.TryGetValue(childKey, out JToken childAsJToken);

            // The child's JSON text is copied as Json.NET formats it. Unlike the other helpers,
            // EOL follows it even when lastLine is true.
            string childAsText = childAsJToken.ToString();

            string objectAsText = string.CompareOrdinal(key, string.Empty) != 0 ?
                                                                "\"" + key + "\"" + ": " + WriterHelper.EOL :
                                                                string.Empty + WriterHelper.EOL;
            objectAsText += childAsText + WriterHelper.EOL;
            if (!lastLine)
            {
                objectAsText += "," + WriterHelper.EOL;
            }

            return objectAsText;
        }

        public static string FormatSerializedConfig(string serializedConfig)
        {
            JObject parsedConfigAsJson = JObject.Parse(serializedConfig);

            // Parsing and calling ToString rewrites the text in Json.NET's indented layout. Input
            // that is not a JSON object throws.
            return parsedConfigAsJson.ToString();
        }
    }
}
