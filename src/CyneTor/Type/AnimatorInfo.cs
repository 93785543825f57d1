/*
 * Maps animator state hashes back to full path names, per layer, through two parallel lists: for
 * each layer key, fullPathHashs[layer][i] is the hash of fullNamePaths[layer][i], so both lists
 * must be kept in step.
 */
using System.Collections.Generic;

namespace CyneTor.Type
{
    public class AnimatorInfo
    {
        public Dictionary<int, List<string>> fullNamePaths = new Dictionary<int, List<string>>();
        public Dictionary<int, List<int>> fullPathHashs = new Dictionary<int, List<int>>();

        public AnimatorInfo()
        { }

        /// <summary>
        /// Searches the layers in dictionary order and returns the name at the first match, or an
        /// empty string when no layer holds the hash.
        /// </summary>
        public string GetFullNamePathFromFullNameHash(int fullHashPath)
        {
            foreach (KeyValuePair<int, List<int>> fullPathHashInfo in fullPathHashs)
            {
                int index = fullPathHashInfo.Value.IndexOf(fullHashPath);
                if (index >= 0)
                {
                    return fullNamePaths[fullPathHashInfo.Key][index];
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Looks in the given layer only; a layer missing from fullPathHashs throws
        /// KeyNotFoundException rather than returning false.
        /// </summary>
        public bool TryGetFullNameFromLayer(int fullHashPath, int layer, out string fullNamePath)
        {
            if (fullPathHashs[layer].Contains(fullHashPath))
            {
                fullNamePath = fullNamePaths[layer][fullPathHashs[layer].IndexOf(fullHashPath)];
                return true;
            }
            else
            {
                fullNamePath = string.Empty;
                return false;
            }
        }
    }
}
