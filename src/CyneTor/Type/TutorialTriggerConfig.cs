/*
 * Data for one tutorial trigger: id, count, pause flag, trigger type, prerequisite, chain id,
 * check object and input enum.
 */
using CyneTor.Enum;

namespace CyneTor.Type
{
    public class TutorialTriggerConfig
    {
        public uint id;
        public int count;
        public bool pauseBattle;

        public TutorialTriggerTypeEnum triggerType;
        public TutorialPrerequisiteConfig prerequisite;
        public uint chain_id;
        public ITutorialTriggerCheck triggerCheck;
        public TutorialEnum input;
    }
}
