/*
 * Copies a parsed JSON object into an object's public [SyncProperty] properties by field name. It
 * recurses through arrays, List<>, Dictionary<,> and nested synced types, and sends any other type
 * to Json.NET's ToObject. Fill and Read call each other, so a nested object already held by a
 * property is filled in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace Valmetec.Network
{
    /// <summary>
    /// Writes the game server's JSON answers into the [SyncProperty] members of models, by name.
    /// </summary>
    internal static class SyncReader
    {
        public static void Fill(object target, JObject json)
        {
            foreach (PropertyInfo property in target.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                JToken token;
                // Properties without the attribute, and fields absent from the JSON, keep their
                // values; names must match exactly, case included.
                if (!property.IsDefined(typeof(SyncPropertyAttribute), true) || !json.TryGetValue(property.Name, out token)) continue;

                // Passing the current value lets a nested synced object be filled in place, so
                // even a get-only property holding one is updated, while a new collection read for
                // it is dropped.
                object current = property.CanRead ? property.GetValue(target) : null;
                object value = Read(token, property.PropertyType, current);
                if (property.CanWrite) property.SetValue(target, value);
            }
        }

        private static object Read(JToken token, System.Type type, object current)
        {
            // A JSON null gives the type's default: 0 or false for value types, null otherwise.
            if (token.Type == JTokenType.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;

            if (type.IsArray)
            {
                // A token of another shape fails this cast and throws out of Fill.
                JArray items = (JArray)token;
                Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(Read(items[i], type.GetElementType(), null), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                // Only List<> itself matches, and elements are read fresh with no current value.
                foreach (JToken item in (JArray)token) list.Add(Read(item, type.GetGenericArguments()[0], null));
                return list;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                System.Type[] arguments = type.GetGenericArguments();
                IDictionary dictionary = (IDictionary)Activator.CreateInstance(type);
                foreach (JProperty item in ((JObject)token).Properties())
                {
                    // JSON keys are strings: enum keys are parsed by name, and other keys are
                    // converted with the invariant culture, so "3" becomes 3 for Dictionary<int,
                    // T>.
                    object key = arguments[0].IsEnum ? Enum.Parse(arguments[0], item.Name) : Convert.ChangeType(item.Name, arguments[0], CultureInfo.InvariantCulture);
                    dictionary[key] = Read(item.Value, arguments[1], null);
                }
                return dictionary;
            }
            if (token is JObject json && IsSynced(type))
            {
                // A new object may come from a non-public parameterless constructor when the
                // property holds none yet.
                object target = current ?? Activator.CreateInstance(type, true);
                Fill(target, json);
                return target;
            }
            return token.ToObject(type);
        }

        private static bool IsSynced(System.Type type)
        {
            // A type counts as synced if it carries SyncModel or has any public [SyncProperty]
            // property.
            if (type.IsDefined(typeof(SyncModelAttribute), true)) return true;
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (property.IsDefined(typeof(SyncPropertyAttribute), true)) return true;
            }
            return false;
        }
    }
}
