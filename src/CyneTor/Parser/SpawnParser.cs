/*
 * Reads the "spawns" list from JSON text and appends each entry's position vector to the caller's
 * list. An entry that fails is logged and skipped, so the list can gain fewer positions than the
 * JSON holds.
 */
using UnityEngine;
using System.Collections.Generic;
using Json.Parser;

namespace CyneTor.Parser
{
    public class SpawnParser
    {
        public static readonly string ROOT = "spawns";
        public static readonly string KEY_POSITION = "position";

        public SpawnParser()
        {
        }

        static public void Parse(string json, List<Vector3> spawnPositions)
        {
            var parser = JSON.CreateFromText(json);
            var SerializedSpawnList = parser.ToJSONList(ROOT);

            int length = SerializedSpawnList.Count;
            for (int i = 0; i < length; ++i)
            {
                try
                {
                    // The helper reads the vector stored under the "position" key of this spawn
                    // entry; positions are appended in JSON order.
                    spawnPositions.Add(Helper.UnityParserHelper.DeserializeVector3(SerializedSpawnList[i], KEY_POSITION));
                }
                catch (System.Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }
    }
}
