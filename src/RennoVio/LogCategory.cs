/*
 * Log categories numbered from zero in declaration order, with ENUM_BEGIN and ENUM_END bounding
 * them for loops and array sizes.
 */
using UnityEngine;

namespace RennoVio
{
    public enum LogCategory
    {
        ENUM_BEGIN = 0,
        ApplicationUsed = ENUM_BEGIN,
        ApplicationInformation,
        Async,
        Authentication,
        Club,
        Configuration,
        Connection,
        Core,
        CoreNotification,
        Entity,
        Event,
        Friend,
        Http,
        HttpEngine,
        Job,
        Leaderboard,
        Localization,
        MobileExtension,
        News,
        Notification,
        Parameters,
        Population,
        PrimaryStore,
        Profile,
        RemoteLog,
        Scheduler,
        SecondaryStore,
        Stats,
        Task,
        Test,
        User,
        UserContent,
        Websocket,

        /// <summary>
        /// ENUM_END is 33, the count of categories from ApplicationUsed to Websocket; new
        /// categories must go before it to keep the count right.
        /// </summary>
        ENUM_END,
        ENUM_COUNT = ENUM_END,
    }; // enum LogCategory
} // namespace RennoVio 
