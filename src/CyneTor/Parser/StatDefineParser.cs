/*
 * Builds a map from numeric stat id to its display text keys and optional icon path, reading two
 * lists from one JSON text. Parent stat rows are read first and battle stat rows second into the
 * same map, so a battle row whose id matches a parent row replaces it.
 */
using System;
using System.Collections.Generic;
using CyneTor.Enum;
using CyneTor.Type;
using Json;
using Json.Parser;


  namespace CyneTor.Parser
  {
    public static class StatDefineParser
    {
      private static readonly string IN_GAME_NAME = "In_Game_Name";
      private static readonly string DESC = "Desc";
      private static readonly string STAT_ID = "Stat_Id";
      private static readonly string ICON = "Icon";
      private static readonly string PARENT_STAT_DEFINE = "Parent_Stat_Define";
      private static readonly string BATTLE_STAT_DEFINE = "Battle_Stat_Define";
      /// <summary>
      /// Fallback ids for stat names that are not StatEnum members. The lookup uses the lowercased
      /// name, so mixed-case names in the data still match these keys.
      /// </summary>
      private static readonly Dictionary<string, int> EXTRA_STAT_NAME_TO_STAT_ID = new Dictionary<string, int>() {
        {"ps_offense", (int)StatEnum.GLOBAL_STAT_POINT_OFFENSE},
        {"ps_defense", (int)StatEnum.GLOBAL_STAT_POINT_DEFENSE},
        {"ps_special", (int)StatEnum.GLOBAL_STAT_POINT_SPECIAL}
      };
      
      public static Dictionary<int, StatDescripton> Parse(string content)
      {

        Dictionary<int, StatDescripton> statIdToStatDescription = new Dictionary<int, StatDescripton>();
        JSON json = JSON.CreateFromText(content);
        Parse(json.ToJSONList(PARENT_STAT_DEFINE), statIdToStatDescription);
        Parse(json.ToJSONList(BATTLE_STAT_DEFINE), statIdToStatDescription);
        return statIdToStatDescription;
      }

      private static void Parse(List<JSON> json, Dictionary<int, StatDescripton> statIdToStatDescription)
      {
        for (int i = 0, len = json.Count; i < len; i++)
        {
          string statName = json[i].ToString(STAT_ID);
          int statId = -1;

          try
          {
            // The name is uppercased first, so lowercase names in the data still match uppercase
            // enum members. A name that matches no member makes Enum.Parse throw, which sends
            // control to the fallback table below.
            statId = (int)(StatEnum)System.Enum.Parse(typeof(StatEnum), statName.ToUpper());
          }
          catch (System.Exception _) // Not fatal error; we try to map an unknown stat string to an extra id
          {
            if (EXTRA_STAT_NAME_TO_STAT_ID.ContainsKey(statName.ToLower()))
            {
              statId = EXTRA_STAT_NAME_TO_STAT_ID[statName.ToLower()];
            }
          }
          
          // The id is still -1 when neither the enum nor the fallback table knows the name; such
          // rows are dropped without any log.
          if (statId >= 0)
          {
            StatDescripton stat = new StatDescripton();
            stat.nameKey = json[i].ToString(IN_GAME_NAME);
            stat.descriptionKey = json[i].ToString(DESC);
            // Without an Icon field, iconPath keeps whatever value a new StatDescripton starts
            // with.
            if (json[i].fields.ContainsKey(ICON))
            {
              stat.iconPath = json[i].ToString(ICON);
            }
            statIdToStatDescription[statId] = stat;
          }
        }
      }
    }
  }
