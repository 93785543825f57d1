/*
 * Log entry for an order's state change, holding the order's config and new state. The description
 * reads config.name, so config must be non-null whenever description is read.
 */
using CyneTor.Enum;

namespace CyneTor.Type
{
    public class OrderStateChangedLog : AbstractLog
    {
        public OrderConfig config;

        public OrderStateEnum state = OrderStateEnum.READY;

        public OrderStateChangedLog(int[] classifiers, uint sourceId, OrderConfig config, OrderStateEnum state)
            : base(classifiers, sourceId)
        {
            this.config = config;
            this.state = state;
        }

        public override string description
        {
            get { return config.name + " changed state for " + state; }
        }
    }
}
