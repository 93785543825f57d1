/*
 * Declares two CheckField extension overloads on JSON, one taking only a key and one also taking a
 * System.Type.
 */
using Fentanor;
using Json.Parser;
using System;

namespace CyneTor.Asserts
{
    public static class JSONExtension
    {
        public static void CheckField(this JSON json, string key)
        {
        }

        public static void CheckField(this JSON json, string key, System.Type type)
        {
            string value = json.ToString(key);
        }
    }
}
