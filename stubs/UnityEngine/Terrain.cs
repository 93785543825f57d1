// Stand-in for Unity's Terrain, TerrainData and AnimationCurve: a terrain keeps its heightmap (heights 0..1
// scaled by size.y, the grid spread over size.x by size.z from the terrain's position) and samples it at
// the nearest point; an animation curve keeps its keys and evaluates the Hermite spline through them.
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
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            inTangent = 0f;
            outTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    public class AnimationCurve
    {
        public List<Keyframe> keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys.AddRange(keys);
        }

        public int length
        {
            get { return keys.Count; }
        }

        public Keyframe this[int index]
        {
            get { return keys[index]; }
        }

        /// <summary>Adds the key in its place by time; gives its index.</summary>
        public int AddKey(Keyframe key)
        {
            // A key at a time already taken is inserted after it here; Unity's AddKey returns -1
            // and adds nothing.
            int index = keys.FindIndex(k => k.time > key.time);
            if (index == -1) index = keys.Count;
            keys.Insert(index, key);
            return index;
        }

        /// <summary>The straight line from (timeStart, valueStart) to (timeEnd, valueEnd).</summary>
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            // Equal times give two flat keys here; Unity gives a curve of one key.
            float slope = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        /// <summary>The value at time: the Hermite spline through the keys (ordered by time) and their tangents,
        /// the first or last value outside them, 0 without keys.</summary>
        public float Evaluate(float time)
        {
            if (keys.Count == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            Keyframe last = keys[keys.Count - 1];
            if (time >= last.time) return last.value;
            int i = 1;
            while (keys[i].time < time) i++;
            Keyframe k0 = keys[i - 1], k1 = keys[i];
            float dt = k1.time - k0.time;
            float t = (time - k0.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * k0.outTangent * dt
                + (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * k1.inTangent * dt;
        }
    }
}
