// Stand-in for Unity's Terrain, TerrainData and AnimationCurve: a terrain keeps its heightmap (heights 0..1
// scaled by size.y, the grid spread over size.x by size.z from the terrain's position) and samples it at
// the nearest point; an animation curve keeps its keys.
using System.Collections.Generic;

namespace UnityEngine
{
    public class TerrainData : Object
    {
        public Vector3 size = new Vector3(1f, 1f, 1f);

        public float[,] heights = new float[1, 1];
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData = new TerrainData();

        /// <summary>Height of the terrain under the world position, relative to the terrain.</summary>
        public float SampleHeight(Vector3 worldPosition)
        {
            float[,] heights = terrainData.heights;
            int rows = heights.GetLength(0), columns = heights.GetLength(1);
            Vector3 local = worldPosition - transform.position;
            int column = Mathf.Clamp(Mathf.RoundToInt(local.x / terrainData.size.x * (columns - 1)), 0, columns - 1);
            int row = Mathf.Clamp(Mathf.RoundToInt(local.z / terrainData.size.z * (rows - 1)), 0, rows - 1);
            return heights[row, column] * terrainData.size.y;
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    public class AnimationCurve
    {
        public List<Keyframe> keys = new List<Keyframe>();
    }
}
