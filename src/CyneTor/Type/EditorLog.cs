/*
 * Plain record of one log entry for display in an editor. ToString builds a single line from the
 * classifier text for actionType, the source team and name, and the description. The target team
 * and name are added only when targetTeamName is non-empty.
 */
using CyneTor.Enum;

namespace CyneTor.Type
{
    public class EditorLog
    {
        public string csvFormat;
        public string description;
        public int actionType;
        public float timestamp;
        public string sourceName;
        public string sourceTeamName;
        public string targetName;
        public string targetTeamName;

        public override string ToString()
        {
            return LoggerClassifierMask.ToString(actionType) + " | " + sourceTeamName + " | " + sourceName + " " +
                   description + (string.IsNullOrEmpty(targetTeamName) ? string.Empty : targetTeamName + " " + targetName);
        }
    }
}
