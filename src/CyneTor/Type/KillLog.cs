/*
 * Log entry recording that a target was killed by a source; it adds only fixed description text to
 * the base log with target.
 */
namespace CyneTor.Type
{
    public class KillLog : AbstractLogWithTarget
    {
        public KillLog(int[] classifiers, uint sourceId, uint targetId) : base(classifiers, sourceId, targetId)
        {
        }

        public override string description
        {
            get { return "has been kill by"; }
        }
    }
}
