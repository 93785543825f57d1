/*
 * Plain data pairing an unlockable type with a metric and an integer value.
 */
using CyneTor.Enum;

namespace CyneTor.Type
{
    public class UnlockableConfig
    {
        public UnlockableTypeEnum type;
        public UpgradeMetricEnum metric;

        public int value;
    }
}
