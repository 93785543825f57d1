/*
 * Log entry for a stat modifier applied for some time, giving both a readable line and a CSV row.
 * The description shows the StatEnum name of statId. ToCSV appends statId, modifier and duration
 * after the base columns, separated by LogHelper.CSV_SEPARATOR.
 */
using System.Collections.Generic;

namespace CyneTor.Type
{
    public class BuffDebugLog : AbstractLog
    {
        public int statId;
        public float modifier;
        public float duration;

        public BuffDebugLog(int[] classifiers, uint sourceId, int statId, float modifier, float duration) : base(
            classifiers, sourceId)
        {
            this.statId = statId;
            this.modifier = modifier;
            this.duration = duration;
        }

        public override string description
        {
            get
            {
                // Enum.GetName returns null when statId matches no StatEnum member, which leaves
                // that slot blank in the text.
                return
                    $"{modifier} applied to {System.Enum.GetName(typeof(CyneTor.Enum.StatEnum), statId)} for a duration of {duration}";
            }
        }

        public override string ToCSV(Dictionary<uint, SoldierConfig> configs)
        {
            // The CSV row holds the raw numeric statId, not its name. The floats use default
            // formatting, which follows the current culture.
            return base.ToCSV(configs) + Helper.LogHelper.CSV_SEPARATOR
                                       + statId + Helper.LogHelper.CSV_SEPARATOR
                                       + modifier + Helper.LogHelper.CSV_SEPARATOR
                                       + duration;
        }
    }
}
