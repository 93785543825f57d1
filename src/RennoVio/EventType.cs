/*
 * Kinds of event, each given an explicit number from 0 to 17 so that values stay fixed if members
 * are reordered.
 */
using UnityEngine;

namespace RennoVio
{
    public enum EventType
    {
        PlayerAchievement = 0,
        GameStart = 1,
        GameSuspendedStart = 2,
        GameSuspendedStop = 3,
        HardwareSpecs = 4,
        PlayerStart = 5,
        PlayerStop = 6,
        ContextStart = 7,
        ContextStop = 8,
        GameLocalization = 9,
        PlayerProgression = 10,
        PlayerPosition = 11,
        PlayerPrimaryStore = 12,
        PlayerNewsAction = 13,
        PlayerNewsImpression = 14,
        PlayerStatsPlayTime = 15,
        Custom = 16,
        Service = 17,
        /// <summary>
        /// ENUM_END is 18, one past Service, so ENUM_COUNT gives the number of event kinds.
        /// </summary>
        ENUM_END = 18,
        ENUM_COUNT = ENUM_END
    }
}// end of namespace
