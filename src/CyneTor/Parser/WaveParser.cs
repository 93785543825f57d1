/*
 * Small helpers that turn per-wave JSON into lists of soldier ids and status ids, and turn troop
 * JSON into SoldierProgression entries through SoldierProgressionParser, keeping input order.
 */
using System.Collections.Generic;
using Json;
using Json.Parser;
using CyneTor.Helper;
using CyneTor.Type;

namespace CyneTor.Parser
{
  public class WaveParser
  {
    public static readonly string SOLDIERS = "soldiers";
    public static readonly string STATUSES = "statuses";

    public static void ParseWaves(List<JSON> json
      , ref List<List<int>> waves
      , ref List<List<int>> statuses)
    {
      for (int i = 0; i < json.Count; i++)
      {
        // These calls append to the caller's lists instead of replacing them. Entry i of waves and
        // entry i of statuses describe the same wave only if both lists start at equal length.
        waves.Add(json[i].ToIntList(SOLDIERS));
        statuses.Add(json[i].ToIntList(STATUSES));
      }
    }

    public static List<SoldierProgression> ParseTroop(List<JSON> soldiersJson)
    {
      List<SoldierProgression> soldierConfigs = new List<SoldierProgression>();
      for (int i = 0; i < soldiersJson.Count; i++)
      {
        soldierConfigs.Add(SoldierProgressionParser.Parse(soldiersJson[i]));
      }
      return soldierConfigs;
    }
    
  }
}
