/*
 * Chooses whether an ISO 8601 time carries a UTC marker.
 */
using UnityEngine;

namespace RennoVio
{
    public enum ISO8601_UTC
    {
        NoUTC = 0,
        AddUTC ,
    }
} //namespace 
