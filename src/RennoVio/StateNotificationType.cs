/*
 * Application states, with None as zero and the default.
 */
using UnityEngine;

namespace RennoVio
{
    public enum StateNotificationType
    {
        None = 0,
        Foreground,
        Background,
        Suspended
    }
}
