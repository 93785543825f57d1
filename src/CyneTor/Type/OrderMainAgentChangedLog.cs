/*
 * Log entry stating that the source became the new main agent; it supplies only fixed description
 * text.
 */
namespace CyneTor.Type
{
    public class OrderMainAgentChangedLog : AbstractLog
    {
        public OrderMainAgentChangedLog(int[] classifiers, uint sourceId) : base(classifiers, sourceId)
        {
        }

        public override string description
        {
            get { return "is new main agent"; }
        }
    }
}
