using UnityEngine;

namespace RennoVio
{
    public enum DisableScope
    {
        NotEnablingOthers = 0,
        EnablingOthers,

        /// <summary>
        /// Members go above ENUM_END so ENUM_COUNT, here 2, counts them.
        /// </summary>
        ENUM_END,
        ENUM_COUNT = ENUM_END
    }

}// end of namespace RennoVio
