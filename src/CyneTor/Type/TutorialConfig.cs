/*
 * Settings for one tutorial chain: its id, a reference id, five behaviour flags, and trigger and
 * info config lists that start empty.
 */
using System.Collections.Generic;

namespace CyneTor.Type
{
    public class TutorialConfig
    {
        public uint chainId;
        public bool completionTracked;
        public bool skippable;
        public bool onceOnly;
        public bool retroactive;
        public string chainReferenceId = string.Empty;
        public List<TutorialTriggerConfig> triggers = new List<TutorialTriggerConfig>();
        public List<TutorialInfoConfig> infos = new List<TutorialInfoConfig>();
    }
}
