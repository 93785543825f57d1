using UnityEngine;

namespace Fentanor.Type
{
    public static class TerrainUtils
    {
        /// <summary>
        /// Height of the terrain at (x, z) in world space; with worldHeight false, relative to the terrain.
        /// </summary>
        public static float GetHeight(Terrain terrain, float x, float z, bool worldHeight = false)
        {
            // No terrain means height 0.
            if (terrain == null) return 0f;
            // SampleHeight ignores the y of the sample point and returns the height relative to
            // the terrain's own position.
            float height = terrain.SampleHeight(new Vector3(x, 0f, z));
            return worldHeight ? height + terrain.transform.position.y : height;
        }
    }
}
