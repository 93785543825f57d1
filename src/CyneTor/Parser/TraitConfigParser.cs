/*
 * Converts a list of serialized traits into TraitConfig objects, each carrying a list of calc
 * entries that hold trigger and target ids and a Buff. A null input list gives an empty result.
 * Each trait and each calc is parsed in its own try block, so one bad entry is logged and skipped
 * without stopping the rest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Type;
using Json;
using Json.Parser;

  namespace CyneTor.Parser
  {
    public static class TraitConfigParser
    {
      public static List<TraitConfig> Parse(List<JSON> serializedTraits)
      {
        List<TraitConfig> traitConfigs = new List<TraitConfig>();

        if (serializedTraits != null)
        {
          for (int i = 0, len = serializedTraits.Count; i < len; i++)
          {
            try
            {
              TraitConfig traitConfig = new TraitConfig();
              traitConfig.name = serializedTraits[i].ToString(TraitConfigHelper.NAME);
              traitConfig.description = serializedTraits[i].ToString(TraitConfigHelper.DESCRIPTION);
              traitConfig.icon = serializedTraits[i].ToString(TraitConfigHelper.ICON);
              // The type comes from the input position, not the output one. Only the first
              // serialized trait is PLAYER, and if that trait fails to parse, no PLAYER trait is
              // produced.
              traitConfig.type = i == 0 ? TraitTypeEnum.PLAYER : TraitTypeEnum.SOLDIER;
              traitConfig.calcConfigs = ParseCalcs(serializedTraits[i].ToJSONList(TraitConfigHelper.CALCS));
              traitConfigs.Add(traitConfig);
            }
            catch (System.Exception exception)
            {
              Debug.LogException(exception);
            }
          }
        }

        return traitConfigs;
      }

      private static List<TraitCalcConfig> ParseCalcs(List<JSON> serializedCalcs)
      {
        List<TraitCalcConfig> configs = new List<TraitCalcConfig>();

        if (serializedCalcs != null)
        {
          for (int i = 0, len = serializedCalcs.Count; i < len; i++)
          {
            try
            {
              TraitCalcConfig config = new TraitCalcConfig();
              // Only the stat id and the percent come from the data; the other three arguments are
              // fixed.
              Buff buff = new Buff(serializedCalcs[i].ToInt(TraitConfigHelper.BUFF_STAT_ID), 0, serializedCalcs[i].ToFloat(TraitConfigHelper.BUFF_STAT_PERCENT), false, false);
              config.triggerTypeId = serializedCalcs[i].ToUInt(TraitConfigHelper.TRIGGER_TYPE_ID_CRC);
              config.triggerLayerId = serializedCalcs[i].ToUInt(TraitConfigHelper.TRIGGER_LAYER_ID_CRC);
              config.targetTypeId = serializedCalcs[i].ToUInt(TraitConfigHelper.TARGET_TYPE_ID_CRC);
              config.buff = buff;
              configs.Add(config);
            }
            catch (System.Exception exception)
            {
              // A failed calc is dropped, but its trait is still kept with the remaining calcs.
              Debug.LogException(exception);
            }
          }
        }

        return configs;
      }
    }
  }
