/*
 * Results of pushing an event, with Success at zero.
 */
using UnityEngine;

namespace RennoVio
{
    public enum PushEventResult
    {
        ENUM_BEGIN = 0, Success = ENUM_BEGIN,
        ContextCreationInvalid,
        ContextCreationButAlreadyExist,
        ContextDeletionButDoesNotExist,
        PopEndOfGameCalled,

        /// <summary>
        /// ENUM_END is 5, the count of results.
        /// </summary>
        ENUM_END,
        ENUM_COUNT = ENUM_END
    }
}
