/*
 * Outcomes reported for event sending and event configuration, each with an explicit number.
 */
using UnityEngine;

namespace RennoVio
{
    public enum EventNotificationType
    {
        None = 0,       
        SendingSuccessful = 1,       
        SendingFailure = 2 ,
        /// <summary>
        /// Shares the value 2 with SendingFailure, so the two compare equal.
        /// </summary>
        EventClientDegradedMode = 2,
        EventConfigSuccess = 3,
        EventConfigFailure = 4,
        EventDlcFailure = 5
    }
}// end of namespace
