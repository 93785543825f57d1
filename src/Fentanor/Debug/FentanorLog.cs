/*
 * Holds constant strings for the log key and the behaviour log type.
 */
namespace Fentanor.Debug
{
    public static class FentanorLog
    {
        public const string KEY = "Fentanor";
    }

    public static class FentanorLogType
    {
        public const string BEHAVIOUR = "Behaviour";
    }
}
