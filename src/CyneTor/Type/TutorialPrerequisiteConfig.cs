/*
 * Prerequisite data: an id, a list of chain entries each holding a count, a chain id and a
 * completion flag, and a map from mission id to unlock state.
 */
using System.Collections.Generic;

namespace CyneTor.Type
{
    public class TutorialPrerequisiteConfig
    {
        public uint id;
        public List<TutorialPrerequisiteChain> chains = new List<TutorialPrerequisiteChain>();
        public Dictionary<uint, bool> missionIdToUnlockState = new Dictionary<uint, bool>();
    }

    public class TutorialPrerequisiteChain
    {
        public int count;
        public uint chainId;
        public bool complete;
    }
}
