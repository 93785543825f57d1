/*
 * Resource paths for generic UI icons, plus a prefix for event list portraits. The prefix ends in
 * an underscore, so a suffix must be appended before it names a resource.
 */
namespace CyneTor.Helper
{
    //<summary>Path helper for view</summary>
    public static class PathHelper
    {
        public static readonly string ICON_ADD = "UI/GenericIcons/GenericIconAdd";
        public static readonly string ICON_FIND = "UI/GenericIcons/GenericIconFind";
        public static readonly string ICON_LOCK = "UI/GenericIcons/GenericIconLock";
        public static readonly string ICON_CHECK = "UI/GenericIcons/GenericIconCheck";
        public static readonly string EVENT_LIST_PORTRAIT_PATH = "UI/EventMissionBackgrounds/EventListPortrait/EventMissionBackgrounds_EventListPortrait_";
    }
}
