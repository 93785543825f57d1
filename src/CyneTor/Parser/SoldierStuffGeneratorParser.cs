/*
 * Builds a SoldierStuffGenerator from one JSON object, turning the hand and stuff family strings
 * into enum members by name.
 */
using Json.Parser;
using CyneTor.Type;
using System;

namespace CyneTor.Parser
{
    public static class SoldierStuffGeneratorParser
    {
        public static readonly string MESH_PATH  = "meshPath";
        public static readonly string HAND       = "hand";
        public static readonly string STUFF_FAMILY = "stuffFamily";

        /// <summary>
        /// Enum.Parse is case-sensitive and throws on unknown names, and it also accepts numeric
        /// strings; nothing is caught here.
        /// </summary>
        public static SoldierStuffGenerator Parse(JSON json)
        {
            return new SoldierStuffGenerator
            {
                meshPath = json.ToString(MESH_PATH),
                anchorEnum = (Enum.SoldierAnchorEnum)System.Enum.Parse(typeof(Enum.SoldierAnchorEnum), json.ToString(HAND)),
                stuffFamily = (Enum.SoldierStuffFamilyEnum)System.Enum.Parse(typeof(Enum.SoldierStuffFamilyEnum), json.ToString(STUFF_FAMILY))
            };
        }
    }
}
