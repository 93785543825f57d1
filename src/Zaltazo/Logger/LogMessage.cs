/*
 * A log record whose id comes from a static counter shared by all instances; ResetIds restarts
 * numbering, so later ids repeat earlier ones.
 */
namespace Zaltazo.Logger {
  public class LogMessage {
    private static int _ids = 0;

    public static void ResetIds() {
      _ids = 0;
    }

    public LogLevel logLevel = LogLevel.LOG;
    public string logType = "";
    public string title = "";
    public string message = "";
    public float timeSinceStartup = 0;
    public bool includeStackTrace = false;
    public string providerKey = "";
    /// <summary>
    /// The initializer runs once per new instance, so the first message gets 0 and each later one
    /// gets the next value.
    /// </summary>
    public int id = _ids++;
  }
}
