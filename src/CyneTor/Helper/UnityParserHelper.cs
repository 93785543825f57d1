/*
 * Turns JSON fields and free text into Unity vectors, quaternions and number lists.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Json.Parser;
using UnityEngine;

namespace CyneTor.Helper
{
    public static class UnityParserHelper
    {
        public static Vector3 DeserializeVector3(JSON json, string field)
        {
            var elts = json.ToFloatList(field);
            // Takes the first three elements as x, y and z and ignores any extra; the quaternion
            // reader takes x, y, z and w the same way.
            return new Vector3(elts[0], elts[1], elts[2]);
        }

        public static Quaternion DeserializeQuaternion(JSON json, string field)
        {
            var elts = json.ToFloatList(field);
            return new Quaternion(elts[0], elts[1], elts[2], elts[3]);
        }

        public static List<float> DeserializeFloatListFromString(string data)
        {
            List<float> retList = new List<float>();

            // Matches signed decimals without exponents: "(1.5, -2, .5)" gives 1.5, -2 and 0.5,
            // while "1e3" gives 1 and 3.
            for (Match match = Regex.Match(data, "([-+]?[0-9]*\\.?[0-9]+)");
                match.Success;
                match = match.NextMatch())
            {
                retList.Add(float.Parse(match.Value, System.Globalization.CultureInfo.InvariantCulture));
            }

            return retList;
        }

        public static List<int> DeserializeIntListFromString(string data)
        {
            List<int> retList = new List<int>();

            // Signs are not matched, so "-3" gives 3. A digit run beyond int range makes int.Parse
            // throw.
            for (Match match = Regex.Match(data, "[0-9]+");
                match.Success; match = match.NextMatch())
            {
                retList.Add(int.Parse(match.Value));
            }

            return retList;
        }
    }
}
