using UnityEngine;

namespace RennoVio
{
    public enum EnableScope
    {
        NotDisablingOther = 0,
        DisablingOthers,

        /// <summary>
        /// ENUM_COUNT is 2; it tracks only members added above ENUM_END.
        /// </summary>
        ENUM_END,
        ENUM_COUNT = ENUM_END
    }

}// end of namespace RennoVio
