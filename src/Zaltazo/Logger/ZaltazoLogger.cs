/*
 * Static hub that sends log messages to named providers, stamps each with a time, optionally
 * appends a stack trace, stores it and signals listeners. Every Push helper builds a LogMessage
 * with its level and hands it to PushLogMessage, which registers unknown provider keys on first
 * use. The LogSystem provider exists from class initialization and receives Unity console output
 * through ReinterpredUnityDebug. Providers marked as threaded reuse the previous message's time
 * instead of reading Unity's clock.
 */
using System;
using System.Collections.Generic;
using Signal;
using UnityEngine;

namespace Zaltazo.Logger {
  public class ZaltazoLogger {
    /// <summary>
    /// The list keeps registration order for lookup by index, and the dictionary maps each key to
    /// its provider.
    /// </summary>
    private static List<LogProvider> _logProviders = new List<LogProvider>();
    private static Dictionary<string, LogProvider> _keyToLogProvider = new Dictionary<string, LogProvider>();
    /// <summary>
    /// Keys whose messages take lastTime instead of a fresh reading of Unity's clock.
    /// </summary>
    private static HashSet<string> threadedProvider = new HashSet<string>();
    /// <summary>
    /// Serializes PushLogMessage so that registration, storage and lastTime updates from concurrent
    /// callers do not interleave.
    /// </summary>
    private static readonly object _logLock = new object();
    public static float lastTime = 0;
    /// <summary>
    /// When false, messages still reach logMessageReceived but are not kept in any provider.
    /// </summary>
    public static bool storeMessage = true;
    public static Signal<LogMessage> logMessageReceived = new Signal<LogMessage>();

    /// <summary>
    /// Builds a new list on each call, so callers can change it without touching the registered
    /// keys.
    /// </summary>
    public static List<string> providerKeys {
      get {
        var res = new List<string>();
        foreach (var item in _keyToLogProvider.Keys) {
          res.Add(item);
        }
        return res;
      }
    }

    /// <summary>
    /// Runs before any other use of the class, so LogSystem is index 0 and ReinterpredUnityDebug
    /// always has a target.
    /// </summary>
    static ZaltazoLogger() {
      var logSystemProvdier = new LogProvider { name = "LogSystem" };
      _logProviders.Add(logSystemProvdier);
      _keyToLogProvider[logSystemProvdier.name] = logSystemProvdier;
    }

    /// <summary>
    /// Empties every message list but keeps the providers and their type keys.
    /// </summary>
    public static void Clear() {
      foreach (var provider in _logProviders) {
        foreach (var logType in provider.log.Keys) {
          provider.log[logType].Clear();
        }
      }
    }

    public static void SetProviderAsThreaded(string providerKey) {
      if (!threadedProvider.Contains(providerKey)) {
        threadedProvider.Add(providerKey);
      }
    }

    /// <summary>
    /// Each list longer than 20 loses its five oldest entries; for example, 23 messages become 18,
    /// while a list of exactly 20 is left alone.
    /// </summary>
    public static void RemoveFirstLogs(LogProvider provider) {
      foreach (var logType in provider.log.Keys) {
        if (provider.log[logType].Count>20)  provider.log[logType].RemoveRange(0, 5);
      }
    }

    public static int NumProvider() {
      return _logProviders.Count;
    }

    /// <summary>
    /// Throws KeyNotFoundException for an unknown key, unlike PushLogMessage, which registers it.
    /// </summary>
    public static LogProvider GetProvider(string providerKey) {
      return _keyToLogProvider[providerKey];
    }
    public static LogProvider GetProvider(int index) {
      return _logProviders[index];
    }

    /// <summary>
    /// Each call creates a new provider, appends it to the list and replaces any mapping for the
    /// same key.
    /// </summary>
    public static LogProvider RegisterProvider(string providerKey) {
      _keyToLogProvider[providerKey] = new LogProvider { name = providerKey };
      _logProviders.Add(_keyToLogProvider[providerKey]);
      return _keyToLogProvider[providerKey];
    }

    public static void PushLogMessage(string providerKey, LogMessage logMessage) {
      lock (_logLock) {
      if (!_keyToLogProvider.ContainsKey(providerKey)) {
        RegisterProvider(providerKey);
      }
      if (!threadedProvider.Contains(providerKey)) {
        logMessage.timeSinceStartup = Time.realtimeSinceStartup;
      } else {
        logMessage.timeSinceStartup = lastTime;
      }
      // The trace is captured here, so it also includes the logger's own frames above the caller.
      if (logMessage.includeStackTrace) {
        logMessage.message += "\n"+ StackTraceUtility.ExtractStackTrace();
      }
      logMessage.providerKey = providerKey;
      // Listeners are signalled even when the message is not stored.
      if (storeMessage) _keyToLogProvider[providerKey].AddMessage(logMessage);
      logMessageReceived.Execute(logMessage);
      // This runs after the signal, so listeners still see the previous value; a threaded push
      // leaves it unchanged.
      lastTime = logMessage.timeSinceStartup;
      }
    }

    public static void PushLog(string providerKey, string logType, string title, string message, bool includeStackTrace = false) {
      PushLogMessage(providerKey, new LogMessage {
        title = title,
        logType = logType,
        message = message,
        logLevel = LogLevel.LOG,
        includeStackTrace = includeStackTrace,
      });
    }

    public static void PushWarning(string providerKey, string logType, string title, string message, bool includeStackTrace = false) {
      PushLogMessage(providerKey, new LogMessage {
        title = title,
        logType = logType,
        message = message,
        logLevel = LogLevel.WARNING,
        includeStackTrace = includeStackTrace,
      });
    }

    /// <summary>
    /// PushError and PushException always attach a stack trace, while the other helpers make it
    /// optional.
    /// </summary>
    public static void PushError(string providerKey, string logType, string title, string message) {
      PushLogMessage(providerKey, new LogMessage {
        title = title,
        logType = logType,
        message = message,
        logLevel = LogLevel.ERROR,
        includeStackTrace = true,
      });
    }

    public static void PushException(string providerKey, string logType, string title, string message) {
      PushLogMessage(providerKey, new LogMessage {
        title = title,
        logType = logType,
        message = message,
        logLevel = LogLevel.EXCEPTION,
        includeStackTrace = true,
      });
    }

    public static void PushAssert(string providerKey, string logType, string title, string message, bool includeStackTrace = false) {
      PushLogMessage(providerKey, new LogMessage {
        title = title,
        logType = logType,
        message = message,
        logLevel = LogLevel.ASSERT,
        includeStackTrace = includeStackTrace,
      });
    }

    /// <summary>
    /// The parameters match Unity's log callback; because Unity's trace is appended directly,
    /// includeStackTrace stays false so no second trace is added.
    /// </summary>
    public static void ReinterpredUnityDebug(string message, string stackTrace, LogType type) {
      var logMessage = new LogMessage();
      switch (type) {
        case LogType.Assert:
          logMessage.logLevel = LogLevel.ASSERT;
          break;
        case LogType.Error:
          logMessage.logLevel = LogLevel.ERROR;
          break;
        case LogType.Exception:
          logMessage.logLevel = LogLevel.EXCEPTION;
          break;
        case LogType.Log:
          logMessage.logLevel = LogLevel.LOG;
          break;
        case LogType.Warning:
          logMessage.logLevel = LogLevel.WARNING;
          break;
      }
      // All console entries share the Console type and the LogSystem provider, with the title
      // repeating the message text.
      logMessage.logType = "Console";
      logMessage.title = message;
      logMessage.includeStackTrace = false;
      logMessage.message = message + "\n" + stackTrace;

      PushLogMessage("LogSystem", logMessage);
    }
  }
}
