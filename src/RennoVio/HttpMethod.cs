/*
 * HTTP verbs numbered from zero, with ENUM_END as their count.
 */
using UnityEngine;

namespace RennoVio
{
    public enum HttpMethod
    {
        ENUM_BEGIN = 0,
        /// <summary>
        /// Aliases ENUM_BEGIN, so GET is 0.
        /// </summary>
        HTTP_GET =  ENUM_BEGIN,
        HTTP_POST ,
        HTTP_PUT ,
        HTTP_HEAD ,
        HTTP_DELETE ,

        ENUM_END,
        ENUM_COUNT = ENUM_END
    }
}// end of namespace
