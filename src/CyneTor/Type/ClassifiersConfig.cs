using CyneTor.Enum;

namespace CyneTor.Type
{
    /// <summary>
    /// Classifiers of the log entries: the entry type is the first classifier of a log.
    /// </summary>
    public static class ClassifiersConfig
    {
        /// <summary>
        /// Position in a log's classifiers array that holds the entry type.
        /// </summary>
        public const int ENTRY_TYPE_ID = 0;
        public const int LOG_TYPE_CONFIG = LoggerClassifierMask.SOLDIER_CONFIG;
    }
}
