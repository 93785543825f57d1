/*
 * Kinds of notification, numbered in order from None at zero.
 */
using UnityEngine;

namespace RennoVio
{
    public enum NotificationRennoVioType
    {
        None = 0,
        Unknown,
        NotificationConnect,
        NotificationDisconnect,
        NotificationMaintenancePending,
        NotificationMaintenanceStart,
        NotificationMaintenanceEnd,
        ApplicationConfigurationUpdate,

        /// <summary>
        /// ENUM_END is 8, one past ApplicationConfigurationUpdate, so ENUM_COUNT gives the count.
        /// </summary>
        ENUM_END,
        ENUM_COUNT = ENUM_END
    }
}
