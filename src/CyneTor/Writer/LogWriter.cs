/*
 * Turns a classified set of entries into one JSON object that holds an array under LogHelper.ROOT.
 * Soldier config logs are first gathered into a map from source ID to config. Each log's ToJson
 * and SerializeAgent use that map to name agents and targets. Entries that are not logs, or whose
 * entry type is the message config type, are left out of the array.
 */
using System.Collections.Generic;
using CyneTor.Type;
using CyneTor.Helper;
using CyneTor.Tool;

namespace CyneTor.Writer {
  public class LogWriter {
    public static string Serialize<T>(DataClassifier<T> data) where T : IEntry{
      string content = "{" + WriterHelper.EOL;

      List<string> logEntries = new List<string>();
      Dictionary<uint, SoldierConfig> configs = ConfigsFromData<T>(data);
      
      int dataCount = data.all.Count;
      for(int i = 0; i < dataCount; i++) {
        string entry = SerializeLog(data.all[i], configs);
        if(string.IsNullOrEmpty(entry)) continue;

        logEntries.Add(entry);
      }
      content += JsonWriterHelper.CreateArray(LogHelper.ROOT, logEntries, true);

      content += WriterHelper.EOL + "}";
      return content;
    }

    public static string SerializeLog<T>(T entry, Dictionary<uint, SoldierConfig> configs) where T : IEntry {
      if(!(entry is AbstractLog) || entry.classifiers[ClassifiersConfig.ENTRY_TYPE_ID] == LogHelper.MSG_CONFIG) return string.Empty;

      string content = (entry as AbstractLog).ToJson(configs);
      return JsonWriterHelper.CreateObject(string.Empty, content, true);
    }

    public static string SerializeAgent(uint id, bool isSource, Dictionary<uint, SoldierConfig> configs) {
      // An ID with no config, or with a null one, yields the field with an empty name.
      if(!configs.ContainsKey(id) || configs[id] == null) {
        return JsonWriterHelper.CreateLine(isSource? LogHelper.AGENT_NAME : LogHelper.TARGET_NAME, string.Empty, false);
      }

      string editorName = configs[id].editorName;
      // Soldiers with no faction get their ID appended to the name; an ID of 12 appends "(12)".
      if(configs[id].factionId == SoldierLayerHelper.FACTION_NONE) {
        editorName += "(" + id + ")";
      }
      return JsonWriterHelper.CreateLine(isSource? LogHelper.AGENT_NAME : LogHelper.TARGET_NAME, editorName, false);
    }

    public static Dictionary<uint, SoldierConfig> ConfigsFromData<T>(DataClassifier<T> data) where T : IEntry {
      Dictionary<uint, SoldierConfig> configs = new Dictionary<uint, SoldierConfig>();
      List<int> logIndexes = data.ClassedData(ClassifiersConfig.LOG_TYPE_CONFIG);
      int count = logIndexes.Count;
      for(int i = 0; i < count; i++) {
        SoldierConfigLog log = data.all[logIndexes[i]] as SoldierConfigLog;
        if(log == null) continue;

        // Dictionary.Add throws if two config logs share a sourceId.
        configs.Add(log.sourceId, log.config);
      }
      return configs;
    }
  }
}
