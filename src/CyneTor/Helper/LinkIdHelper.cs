/*
 * Maps numeric link ids to application states. Only two ids have entries, so any other id finds
 * none.
 */
using CyneTor.Type.Enum;
using System.Collections.Generic;

namespace CyneTor.Helper
{
    public class LinkIdHelper
    {
        public static readonly Dictionary<uint, ApplicationStateEnum> idToApplicationStateEnum = new Dictionary<uint, ApplicationStateEnum>()
        {
            { 4281868620, ApplicationStateEnum.PVE_MISSION_CHOICE },
            { 2352531636, ApplicationStateEnum.SOLDIER_COLLECTION }
        };
    }
}
