/*
 * Log entry for a health change from a source to a target. The description rounds to two decimals,
 * so 3.456 reads "Took 3.46 health from ". The CSV row appends the raw healthChange.
 */
using System.Collections.Generic;

namespace CyneTor.Type
{
    public class HealthChangeLog : AbstractLogWithTarget
    {
        public float healthChange;

        public HealthChangeLog(int[] classifiers, uint sourceId, uint targetId, float healthChange) : base(classifiers,
            sourceId, targetId)
        {
            this.healthChange = healthChange;
        }

        public override string description
        {
            get { return "Took " + $"{healthChange:0.00}" + " health from "; }
        }

        public override string ToCSV(Dictionary<uint, SoldierConfig> configs)
        {
            return base.ToCSV(configs) + Helper.LogHelper.CSV_SEPARATOR
                                       + healthChange;
        }
    }
}
