/*
 * Supplies log field names and paths. It also turns a soldier id into a named JSON line, using
 * soldier configs keyed by id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyneTor.Helper
{
    //<summary>Log helper</summary>
    public static class LogHelper
    {
        public static readonly string PATH = "debug/Logs/";
        public static readonly string ROOT = "logs";
        public static readonly string ACTION = "action";
        public static readonly string AGENT_NAME = "agentName";
        public static readonly string AGENT_TEAM = "agentTeam";
        public static readonly string TARGET_NAME = "targetName";
        public static readonly string TARGET_TEAM = "targetTeam";
        public static readonly string DESCRIPTION = "description";
        public static readonly string TIMESTAMP = "timestamp";
        public static readonly string CSV_SEPARATOR = ";";
        public static readonly int MSG_CONFIG = CyneTor.Enum.LoggerClassifierMask.SOLDIER_CONFIG;

        public static string SerializeAgent(uint id, bool isSource, Dictionary<uint, Type.SoldierConfig> configs)
        {
            // isSource picks the agent key or the target key. The line is never last, so it always
            // ends with a comma and EOL.
            return JsonWriterHelper.CreateLine(isSource ? AGENT_NAME : TARGET_NAME, GetAgentName(id, configs));
        }

        /// <summary>
        /// Unknown ids give an empty name. Only soldiers whose faction is FACTION_NONE get their id
        /// appended; for example, editor name Grunt with id 7 gives Grunt(7).
        /// </summary>
        public static string GetAgentName(uint id, Dictionary<uint, Type.SoldierConfig> configs)
        {
            if (!configs.ContainsKey(id))
            {
                return string.Empty;
            }

            if (configs[id].factionId == SoldierLayerHelper.FACTION_NONE)
            {
                return configs[id].editorName + "(" + id + ")";
            }

            return configs[id].editorName;
        }
    }
}
