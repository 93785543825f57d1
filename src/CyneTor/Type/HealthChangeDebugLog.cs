/*
 * Debug log for a health change from a source to a target, holding the health value and damage
 * type. The description formats both numbers to two decimals and ends with "from " so the source
 * can follow. ToCSV appends healthChange and damageType but not currentHealth.
 */
using System.Collections.Generic;
using CyneTor.Enum;

namespace CyneTor.Type
{
    public class HealthChangeDebugLog : AbstractLogWithTarget
    {
        public float currentHealth;
        public float healthChange;
        public DamageTypeEnum damageType;

        public HealthChangeDebugLog(int[] classifiers, uint sourceId, uint targetId, float currentHealth,
            float healthChange, DamageTypeEnum damageType) : base(classifiers, sourceId, targetId)
        {
            this.currentHealth = currentHealth;
            this.healthChange = healthChange;
            this.damageType = damageType;
        }

        public override string description
        {
            get
            {
                // Example: healthChange 12.5 and currentHealth 80 give "took 12.50
                // <damageType>(current:80.00 ) from ".
                return "took " + $"{healthChange:0.00} " + damageType + "(current:" + $"{currentHealth:0.00} " +
                       ") from ";
            }
        }

        public override string ToCSV(Dictionary<uint, SoldierConfig> configs)
        {
            // The CSV columns use the raw float and the enum member name, not the two-decimal
            // text.
            return base.ToCSV(configs) + Helper.LogHelper.CSV_SEPARATOR
                                       + healthChange + Helper.LogHelper.CSV_SEPARATOR
                                       + damageType;
        }
    }
}
