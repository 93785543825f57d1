/*
 * Log entry recording that a source took a target; it adds only fixed description text to the base
 * log with target.
 */
namespace CyneTor.Type
{
    public class TargetLog : AbstractLogWithTarget
    {
        public TargetLog(int[] classifiers, uint sourceId, uint targetId) : base(classifiers, sourceId, targetId)
        {
        }

        public override string description
        {
            get { return "took for target"; }
        }
    }
}
