using UnityEngine;

namespace RennoVio
{
    public enum HttpTrafficWay
    {
        /// <summary>
        /// Starts at 1; default 0 is neither Upload nor Download.
        /// </summary>
        Upload = 1,
        Download ,
    }
} // end of namespace RennoVio
