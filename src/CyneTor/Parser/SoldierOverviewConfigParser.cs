/*
 * Parses soldier overview definitions and per-soldier overview values in two passes over one JSON
 * text. The first pass stores a config per definition in the caller's dictionary, keyed by its
 * parsed CRC id, and records which key string belongs to which id. The second pass reads one row
 * per soldier and, for each recorded key, reads the integer column named by that key. It returns a
 * map from soldier id to overview id to value.
 */
using UnityEngine;
using System.Collections.Generic;
using Json.Parser;
using CyneTor.Type;
using CyneTor.Helper;

namespace CyneTor.Parser
{
    public static class SoldierOverviewConfigParser
    {
        public static Dictionary<uint, Dictionary<uint, int>> Parse(string jsonText, Dictionary<uint, SoldierOverviewConfig> overviewConfigs)
        {
            var parser = JSON.CreateFromText(jsonText);

			var serializedOverviewDefinitions = parser.ToJSONList(SoldierOverviewConfigHelper.OVERVIEW_DEFINE);
            Dictionary<uint, Dictionary<uint, int>> result = new Dictionary<uint, Dictionary<uint, int>>();
            Dictionary<string, uint> definitionKeys = new Dictionary<string, uint>();
            int length = serializedOverviewDefinitions.Count;

            for (int i = 0; i < length; ++i)
            {
                try
                {
                    var config = new SoldierOverviewConfig(uint.Parse(serializedOverviewDefinitions[i].ToString(SoldierOverviewConfigHelper.OVERVIEW_KEY_CRC)),
                                                            serializedOverviewDefinitions[i].ToString(SoldierOverviewConfigHelper.OVERVIEW_NAME),
                                                            serializedOverviewDefinitions[i].ToString(SoldierOverviewConfigHelper.OVERVIEW_PARENT_STAT)
                                                           );
                    // The key string is the column name used by the calculation rows, which links
                    // the two passes; definitions that failed above never get recorded, so their
                    // columns are ignored.
                    definitionKeys[serializedOverviewDefinitions[i].ToString(SoldierOverviewConfigHelper.OVERVIEW_KEY)] = config.id;
                    overviewConfigs[config.id] = config;
                }
                catch (System.Exception ex)
                {
                    Debug.LogException(ex);
                }
            }

            var serializedOverviewCalculation = parser.ToJSONList(SoldierOverviewConfigHelper.OVERVIEW_CALC);
            length = serializedOverviewCalculation.Count;

            for (int i = 0; i < length; ++i)
            {
                var calc = new Dictionary<uint, int>();
                try
                {
                    // Example: definitions "A" to id 11 and "B" to id 22, and a row with A=3, B=5
                    // for soldier 7, give result[7] = {11: 3, 22: 5}.
                    foreach (var key in definitionKeys)
                    {
                        calc[key.Value] = serializedOverviewCalculation[i].ToInt(key.Key);
                    }
                    // A row whose soldier id fails to parse is logged and left out; a repeated
                    // soldier id overwrites the earlier row.
                    result[uint.Parse(serializedOverviewCalculation[i].ToString(SoldierOverviewConfigHelper.OVERVIEW_SOLDIER_ID_CRC))] = calc;
                }
                catch (System.Exception ex)
                {
                    Debug.LogException(ex);
                }
            }

            return result;
        }
    }
}
