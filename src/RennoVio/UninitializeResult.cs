/*
 * Whether uninitializing finished or still runs, with Complete as zero.
 */
using UnityEngine;

namespace RennoVio
{
    public enum UninitializeResult
    {
        Complete = 0,
        InProgress = 1
    }

}
