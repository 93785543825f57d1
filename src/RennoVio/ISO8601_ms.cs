using UnityEngine;

namespace RennoVio
{
    public enum ISO8601_ms
    {
        /// <summary>
        /// Zero, so an unset value of this type means NoMilliseconds.
        /// </summary>
        NoMilliseconds = 0,
        AddMilliseconds ,
    }
} // end of namespace 
