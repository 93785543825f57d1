/*
 * Severity levels for log messages, each a distinct power of two from 1 to 16.
 */
namespace Zaltazo.Logger {
  public enum LogLevel {
    ASSERT = 1,
    LOG = 2,
    WARNING = 4,
    ERROR = 8,
    EXCEPTION = 16
  }
}
