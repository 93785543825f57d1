/*
 * Log entry recording that a buff with a given id was added. The description names the id, and
 * ToCSV appends it as one column after the base columns.
 */
using System.Collections.Generic;

namespace CyneTor.Type
{
    public class BuffLog : AbstractLog
    {
        public int buffId;

        public BuffLog(int[] classifiers, uint sourceId, int buffId) : base(classifiers, sourceId)
        {
            this.buffId = buffId;
        }

        public override string description
        {
            get { return "new buff with id " + buffId; }
        }

        public override string ToCSV(Dictionary<uint, SoldierConfig> configs)
        {
            return base.ToCSV(configs) + Helper.LogHelper.CSV_SEPARATOR + buffId;
        }
    }
}
