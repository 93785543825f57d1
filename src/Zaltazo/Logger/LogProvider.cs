/*
 * Collects one provider's messages into separate lists keyed by their logType string, creating
 * each list the first time that type appears.
 */
using System.Collections.Generic;

namespace Zaltazo.Logger {
  public class LogProvider {
    public string name = "";
    public Dictionary<string, List<LogMessage>> log = new Dictionary<string, List<LogMessage>>();
    public HashSet<string> logType = new HashSet<string>();

    public void AddMessage(LogMessage logMessage) {
      // logType mirrors the dictionary keys, so a repeated type is appended to its existing list
      // rather than replacing it.
      if (!logType.Contains(logMessage.logType)) {
        logType.Add(logMessage.logType);
        log[logMessage.logType] = new List<LogMessage>();
      }
      log[logMessage.logType].Add(logMessage);
    }
  }
}
