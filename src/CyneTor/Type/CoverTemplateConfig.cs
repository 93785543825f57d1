/*
 * Plain data for a cover layout template: a name, a cover count, and three maps from red spawn,
 * blue spawn or cover indexes to lists of cover indexes.
 */
using System.Collections.Generic;

namespace CyneTor.Type
{
    public class CoverTemplateConfig
    {
        public string templateName = string.Empty;
        public int coverCount;
        public Dictionary<int, List<int>> redSpawnIndexToCoverIndexes = new Dictionary<int, List<int>>();
        public Dictionary<int, List<int>> blueSpawnIndexToCoverIndexes = new Dictionary<int, List<int>>();
        public Dictionary<int, List<int>> coverIndexToClosestEnemyCoverIndexes = new Dictionary<int, List<int>>();
    }

}
