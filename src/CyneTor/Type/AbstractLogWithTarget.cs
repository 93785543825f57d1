/*
 * Extends the base log with a target agent id, so that a log can name both sides of an action. Its
 * JSON, editor and CSV forms add the target's name and team to the base fields. The target team is
 * not looked up but taken as the opposite of the source team.
 */
using System.Collections.Generic;
using CyneTor.Enum;
using CyneTor.Helper;
using UnityEngine;


namespace CyneTor.Type
{
    public abstract class AbstractLogWithTarget : AbstractLog
    {
        public uint targetId;
        public string opposeTeamName;

        public AbstractLogWithTarget(int[] classifiers, uint sourceId, uint targetId) : base(classifiers, sourceId)
        {
            this.targetId = targetId;
            // Derived only from the source: a blue source gives red here, and any other source
            // team gives blue.
            this.opposeTeamName = ((teamName == TeamHelper.BLUE) ? TeamHelper.RED : TeamHelper.BLUE);
        }

        public override string ToString()
        {
            return base.ToString() + " " + targetId;
        }

        public override string ToJson(Dictionary<uint, SoldierConfig> configs)
        {
            // Same fields in the same order as the base ToJson, followed by the target agent and
            // the target team.
            return JsonWriterHelper.CreateLine(LogHelper.TIMESTAMP, string.Format("{0:0.00}", Time.realtimeSinceStartup), false) +
                JsonWriterHelper.CreateLine(LogHelper.ACTION, classifiers[0], false) +
                LogHelper.SerializeAgent(sourceId, true, configs) +
                JsonWriterHelper.CreateLine(LogHelper.AGENT_TEAM, teamName, false) +
                JsonWriterHelper.CreateLine(LogHelper.DESCRIPTION, description, false) +
                LogHelper.SerializeAgent(targetId, false, configs) +
                JsonWriterHelper.CreateLine(LogHelper.TARGET_TEAM, opposeTeamName, false);
        }

        public override EditorLog ToEditorLog(Dictionary<uint, SoldierConfig> configs)
        {
            return new EditorLog
            {
                timestamp = Time.realtimeSinceStartup,
                actionType = classifiers[0],
                sourceName = LogHelper.GetAgentName(sourceId, configs),
                sourceTeamName = teamName,
                description = description,
                targetName = LogHelper.GetAgentName(targetId, configs),
                targetTeamName = opposeTeamName
            };
        }

        public override string ToCSV(Dictionary<uint, SoldierConfig> configs)
        {
            // Fills the target column that the base CSV leaves empty, keeping the same four-column
            // layout.
            return LoggerClassifierMask.ToString(classifiers[0]) + LogHelper.CSV_SEPARATOR +
                LogHelper.GetAgentName(sourceId, configs) + LogHelper.CSV_SEPARATOR +
                LogHelper.GetAgentName(targetId, configs) + LogHelper.CSV_SEPARATOR +
                Time.realtimeSinceStartup;
        }
    }
}
