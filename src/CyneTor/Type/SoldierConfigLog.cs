/*
 * Log entry holding the soldier config registered for the source id. The description starts with a
 * space so it reads after the source name.
 */
namespace CyneTor.Type
{
    public class SoldierConfigLog : AbstractLog
    {
        public SoldierConfig config;

        public SoldierConfigLog(int[] classifiers, uint sourceId, SoldierConfig config)
            : base(classifiers, sourceId)
        {
            this.config = config;
        }

        public override string description
        {
            get { return " config registered"; }
        }
    }
}
