/*
 * Log entry for a status added to the source for some duration. A duration of 1.5 reads "<status>
 * status added for 1.50". ToCSV appends the status member name and the raw duration.
 */
using System.Collections.Generic;
using CyneTor.Enum;

namespace CyneTor.Type
{
    public class StatusLog : AbstractLog
    {
        public StatusEnum status;
        public float duration;

        public StatusLog(int[] classifiers, uint sourceId, StatusEnum status, float duration) : base(classifiers,
            sourceId)
        {
            this.status = status;
            this.duration = duration;
        }

        public override string description
        {
            get { return status + " status added for " + $"{duration:0.00}"; }
        }
        public override string ToCSV(Dictionary<uint, SoldierConfig> configs)
        {
            return base.ToCSV(configs) + Helper.LogHelper.CSV_SEPARATOR
                                       + status + Helper.LogHelper.CSV_SEPARATOR
                                       + duration;
        }
    }
}
