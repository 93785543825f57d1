/*
 * Defines tag strings, each plain tag equal to its own field name, plus five order templates that
 * take a value through a {0} placeholder.
 */
namespace CyneTor.Helper
{
    public static class TagHelper
    {
        /// <summary>
        /// These are static readonly, not const, so they can't be used as switch case labels;
        /// compare them with string equality.
        /// </summary>
        public static readonly string CAN_SHOOT = "CAN_SHOOT";
        public static readonly string AT_COVER = "AT_COVER";
        public static readonly string HAS_SMART_COVER = "HAS_SMART_COVER";
        public static readonly string HAS_TARGET = "HAS_TARGET";
        public static readonly string HAS_TARGET_IN_RANGE = "HAS_TARGET_IN_RANGE";
        public static readonly string KILLED = "KILLED";
        public static readonly string RELOAD = "RELOAD";
        public static readonly string BURST = "BURST";
        public static readonly string BURSTED = "BURSTED";
        public static readonly string HOLD = "HOLD";
        public static readonly string SLEEP = "SLEEP";
        public static readonly string FIRESUPPORT = "FIRESUPPORT";
        public static readonly string AGAIN = "AGAIN";
        public static readonly string COVER = "COVER";
        public static readonly string MOVE = "MOVE";
        public static readonly string DEPLOY = "DEPLOY";
        public static readonly string DEPLOY_TANK = "DEPLOY_TANK";
        public static readonly string FIRING = "FIRING";
        /// <summary>
        /// Fill these with string.Format: string.Format(ORDER_SHOW, 3) gives "ORDER_SHOW_3". If
        /// used unformatted, the literal braces stay in the string, so it never equals a formatted
        /// tag.
        /// </summary>
        public static readonly string ORDER_SHOW = "ORDER_SHOW_{0}";
        public static readonly string ORDER_INIT = "ORDER_INIT_{0}";
        public static readonly string ORDER_START = "ORDER_START_{0}";
        public static readonly string ORDER_RUNNING = "ORDER_RUNNING_{0}";
        public static readonly string ORDER_STOP = "ORDER_STOP_{0}";
        public static readonly string MAIN_AGENT_KILLED = "MAIN_AGENT_KILLED";
        public static readonly string SANDBOX = "SANDBOX";
        public static readonly string PLACEMENT = "PLACEMENT";
        public static readonly string EXIT_SPRINT = "EXIT_SPRINT";
    }
}
