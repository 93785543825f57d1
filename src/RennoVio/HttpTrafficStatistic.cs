using UnityEngine;


namespace RennoVio
{
    public enum HttpTrafficStatistic
    {
        /// <summary>
        /// Starts at 1, so a default-initialised value, 0, names no member.
        /// </summary>
        HeaderSize = 1 ,
        BodySize ,
        UrlSize ,
    }
} // end of namespace RennoVio
