/*
 * Fills a caller-owned map from unlockable type to its unlock rule, reading either the player list
 * or the soldier list from JSON text. Both entry points share one loop, so calling both with the
 * same map merges them. For a type present in both lists, the later call wins.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CyneTor.Enum;
using CyneTor.Type;
using Json;
using Json.Parser;

namespace CyneTor.Parser
{
  public static class UnlockableConfigParser
  {
    public static void ParsePlayerUnlockables(string json, Dictionary<UnlockableTypeEnum, UnlockableConfig> unlockableTypeToUnlockableConfigs)
    {
      JSON root = JSON.CreateFromText(json);
      List<JSON> serialized = root.ToJSONList("Player_Unlock_Define");
      Parse(serialized, unlockableTypeToUnlockableConfigs);
    }

    public static void ParseSoldierUnlockables(string json, Dictionary<UnlockableTypeEnum, UnlockableConfig> unlockableTypeToUnlockableConfigs)
    {
      JSON root = JSON.CreateFromText(json);
      List<JSON> serialized = root.ToJSONList("Soldier_Unlock_Define");
      Parse(serialized, unlockableTypeToUnlockableConfigs);
    }

    private static void Parse(List<JSON> serializedUnlockableConfigs, Dictionary<UnlockableTypeEnum, UnlockableConfig> unlockableTypeToUnlockableConfigs)
    {
      for (int i = 0, len = serializedUnlockableConfigs.Count; i < len; i++)
      {
        try
        {
          UnlockableConfig unlockableConfig = new UnlockableConfig();
          // Both the Unlockable and Metric texts are uppercased before Enum.Parse, so lowercase
          // data still matches uppercase members. A name that still matches no member throws, and
          // the row is logged and skipped.
          unlockableConfig.type = (UnlockableTypeEnum) System.Enum.Parse(typeof(UnlockableTypeEnum), serializedUnlockableConfigs[i].ToString("Unlockable").ToUpper());
          unlockableConfig.metric = (UpgradeMetricEnum) System.Enum.Parse(typeof(UpgradeMetricEnum), serializedUnlockableConfigs[i].ToString("Metric").ToUpper());
          unlockableConfig.value = serializedUnlockableConfigs[i].ToInt("Value");
          // The map is keyed by type, so a later row of the same type replaces an earlier one.
          unlockableTypeToUnlockableConfigs[unlockableConfig.type] = unlockableConfig;
        }
        catch (System.Exception exception)
        {
          Debug.LogException(exception);
        }
      }
    }
  }
}
