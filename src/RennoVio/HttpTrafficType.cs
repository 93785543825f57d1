using UnityEngine;


namespace RennoVio
{
    public enum HttpTrafficType
    {
        /// <summary>
        /// Starts at 1; the default value 0 matches neither traffic type.
        /// </summary>
        Http = 1,
        StreamHttp ,

    }
} // end of namespace RennoVio
