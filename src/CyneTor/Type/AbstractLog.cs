/*
 * Base for every log entry: it assigns a running id, stores the classifier array and the source
 * agent, and derives the source team from whether classifier 1 is present. It renders the entry
 * for the editor, as JSON and as CSV. The action type comes from the first classifier and the
 * timestamp from the moment of rendering, not of creation, while subclasses supply the
 * description.
 */
using System.Collections.Generic;
using CyneTor.Enum;
using CyneTor.Helper;
using UnityEngine;

namespace CyneTor.Type
{
    public abstract class AbstractLog : IEntry
    {
        public uint id;

        public uint sourceId;
        public string teamName;

        /// <summary>
        /// Shared id counter; the constructor pre-increments it, so the first entry gets id 1.
        /// </summary>
        private volatile static uint NEXT_ID = 0;

        protected int[] _classifiers = new int[1];

        public AbstractLog(int[] classifiers, uint sourceId)
        {
            this.id = ++NEXT_ID;
            this.isStashed = false;

            _classifiers = classifiers;
            this.sourceId = sourceId;
            // Classifier 1 marks blue, and any array without it, such as {32, 2}, yields red.
            this.teamName = HasClassifier(1) ? TeamHelper.BLUE : TeamHelper.RED;
        }

        public int[] classifiers
        {
            get { return _classifiers; }
        }

        public bool isStashed
        {
            get;
            set;
        }

        public bool HasClassifier(int classifier)
        {
            for (int i = 0, len = _classifiers.Length; i < len; i++)
            {
                if (_classifiers[i] == classifier)
                {
                    return true;
                }
            }
            return false;
        }

        public override string ToString()
        {
            return this.id + " " + this.classifiers + " " + this.sourceId + "\n";
        }

        public virtual EditorLog ToEditorLog(Dictionary<uint, SoldierConfig> configs)
        {
            // classifiers[0] is the action type here and in ToJson and ToCSV, so the array must
            // not be empty.
            return new EditorLog
            {
                timestamp = Time.realtimeSinceStartup,
                actionType = classifiers[0],
                sourceName = LogHelper.GetAgentName(sourceId, configs),
                sourceTeamName = teamName,
                description = description
            };
        }

        public virtual string ToJson(Dictionary<uint, SoldierConfig> configs)
        {
            return JsonWriterHelper.CreateLine(LogHelper.TIMESTAMP, string.Format("{0:0.00}", Time.realtimeSinceStartup), false) +
                JsonWriterHelper.CreateLine(LogHelper.ACTION, classifiers[0], false) +
                LogHelper.SerializeAgent(sourceId, true, configs) +
                JsonWriterHelper.CreateLine(LogHelper.AGENT_TEAM, teamName, false) +
                JsonWriterHelper.CreateLine(LogHelper.DESCRIPTION, description, false);
        }

        public virtual string ToCSV(Dictionary<uint, SoldierConfig> configs)
        {
            // The columns are the type name, the source name, an empty target column and the
            // render time; AbilityLog appends its state after them.
            return LoggerClassifierMask.ToString(classifiers[0]) + LogHelper.CSV_SEPARATOR +
                LogHelper.GetAgentName(sourceId, configs) + LogHelper.CSV_SEPARATOR +
                string.Empty + LogHelper.CSV_SEPARATOR +
                Time.realtimeSinceStartup;
        }

        public abstract string description { get; }
    }
}
