/*
 * Event that selects a chapter by uint id; the extra flag defaults to false when the caller omits
 * it.
 */
using Valmetec.Event;

namespace CyneTor.Event
{
    public class SelectChapterEvent : ValmetecEvent
    {
        public static readonly int SELECT_CHAPTER = EventIdProvider.GetNextId("CampaignEvent.SELECT_CHAPTER");

        public uint chapterId;
        public bool  isLookToComplete;
        
        public SelectChapterEvent(int id, uint chapterId, bool isLookToComplete = false) : base(id)
        {
            this.chapterId = chapterId;
            this.isLookToComplete = isLookToComplete;
        }
    }
}
