/*
 * Defines integer bit flags for classifying log output, plus a helper that turns a single flag
 * into a display label. Each named flag below ALL occupies its own bit, so flags can be OR-ed into
 * one mask and tested with bitwise AND. ToString matches only exact values, so it labels single
 * flags rather than combined masks.
 */
using UnityEngine;

namespace CyneTor.Enum
{
    public static class LoggerClassifierMask
    {
        public const int NONE = 0;
        public const int BLUE = 0b00000001;
        public const int RED = 0b00000010;
        public const int ABILITY = 0b00000100;
        public const int ANY_BUFF = 0b00001000;
        public const int STATUS = 0b00010000;
        public const int HEALTH_CHANGE = 0b00100000;
        public const int KILL = 0b01000000;
        public const int SOLDIER_CONFIG = 0b10000000;
        public const int TARGET = 0b100000000;
        public const int ORDER_MAIN_TARGET = 0b1000000000;
        public const int DEBUG_HEALTH_CHANGE = 0b10000000000;
        public const int DEBUG_ANY_BUFF = 0b100000000000;
        public const int ORDER_STATE = 0b1000000000000;
        /// <summary>
        /// Bits 0 through 30 are all set and the sign bit is clear, which makes this equal to
        /// int.MaxValue and covers every flag defined above it.
        /// </summary>
        public const int ALL = 0b01111111111111111111111111111111;
        /// <summary>
        /// These aliases carry exactly the value of their base flag, so a mask built from either
        /// name is identical and ToString cannot tell them apart.
        /// </summary>
        public const int SOLDIER_CONFIG_LOG = SOLDIER_CONFIG;
        public const int HEALTH_CHANGE_LOG = HEALTH_CHANGE;
        public const int KILL_LOG = KILL;
        public const int STATUS_LOG = STATUS;

        /// <summary>
        /// Returns a label only when value equals one case exactly; for example BLUE | RED is 3,
        /// matches no case, and falls through to the empty string, as does ALL.
        /// </summary>
        public static string ToString(int value)
        {
            switch (value)
            {
                case NONE:
                    return "None";
                case BLUE:
                    return "Blue";
                case RED:
                    return "Red";
                case ABILITY:
                    return "Ability";
                case ANY_BUFF:
                // The debug buff flag falls through to the same label as ANY_BUFF, so the two
                // print identically even though their bits differ.
                case DEBUG_ANY_BUFF:
                    return "Any Buff";
                case STATUS:
                    return "Status";
                case HEALTH_CHANGE:
                // Likewise, the debug health flag shares the "Health change" label with
                // HEALTH_CHANGE.
                case DEBUG_HEALTH_CHANGE:
                    return "Health change";
                case KILL:
                    return "Kill";
                case SOLDIER_CONFIG:
                    return "Soldier config";
                case TARGET:
                    return "Target";
                case ORDER_MAIN_TARGET:
                    return "Order";
                case ORDER_STATE:
                    return "Order state";                    
            }

            return string.Empty;
        }
    }
}
