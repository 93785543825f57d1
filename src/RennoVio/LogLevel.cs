/*
 * Log severities ordered from Debug at 0 to Always at 4.
 */
using UnityEngine;


namespace RennoVio
{
    public enum LogLevel
    {
        ENUM_BEGIN = 0,
        Debug = ENUM_BEGIN,
        Info,
        Warning,
        Error,
        Always,
        /// <summary>
        /// ENUM_END is 5, the level count.
        /// </summary>
        ENUM_END,
        ENUM_COUNT = ENUM_END,
    };
}
