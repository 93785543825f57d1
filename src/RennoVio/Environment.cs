using UnityEngine;
using System;

namespace RennoVio
{
    public enum Environment
    {
        Automatic = 0,
        Automatic_cn,
        /// <summary>
        /// ENUM_END is 2; new environments belong above it to be counted.
        /// </summary>
        ENUM_END,
        ENUM_COUNT = ENUM_END
    }

}// end of namespace RennoVio
