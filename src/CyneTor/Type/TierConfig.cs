/*
 * Data holder for a tier: an id, a start rank, a reference id, and token and currency lists that
 * start empty.
 */
using System.Collections.Generic;

namespace CyneTor.Type
{
    public class TierConfig
    {
        public uint id;
        public int startRank;
        public string referenceId = string.Empty;

        public List<int> tokens = new List<int>();
        public List<int> currency = new List<int>();
    }
}
