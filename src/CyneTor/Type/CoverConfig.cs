/*
 * Pairs a cover type with a path and gives each new instance a sequential id from a static counter
 * shared by all instances, starting at 0.
 */
using UnityEngine;
using CyneTor.Enum;

namespace CyneTor.Type
{
    public class CoverConfig
    {
        private static int ID_COUNT = 0;

        public int id;
        public CoverEnum type;
        public string path = string.Empty;

        public CoverConfig(CoverEnum type, string path)
        {
            id = ID_COUNT++;

            this.type = type;
            this.path = path;
        }
    }
}
