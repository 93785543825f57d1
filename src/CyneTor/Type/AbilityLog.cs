/*
 * Records one change of an ability's state for one agent, keyed by the ability's btName. Its
 * description reads as the name followed by the state, and its CSV row adds the state as a final
 * column after the base columns.
 */
using System.Collections.Generic;
using CyneTor.Enum;
using CyneTor.Helper;

namespace CyneTor.Type
{
    public class AbilityLog : AbstractLog
    {
        public string btName;
        public AbilityStateEnum state;
        
        public AbilityLog(int[] classifiers, uint sourceId, string btName, AbilityStateEnum state) : base(classifiers, sourceId)
        {
            this.btName = btName;
            this.state = state;
        }

        public override string description
        {
            get { return btName + " state is " + state; }
        }

        public override string ToCSV(Dictionary<uint, SoldierConfig> configs)
        {
            return base.ToCSV(configs) + LogHelper.CSV_SEPARATOR + state;
        }
    }
}
