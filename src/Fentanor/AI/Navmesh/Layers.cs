using System.Collections.Generic;
using UnityEngine;

namespace Fentanor.AI.Navmesh
{
    /// <summary>
    /// A grid of cells over the ground from origin (x, z), cellSize wide, holding one byte each.
    /// </summary>
    public abstract class AbstractGridLayer
    {
        public string key = "";

        public Vector3 origin = Vector3.zero;

        public float cellSize = 1f;

        public int width = 0;

        public int depth = 0;

        public List<byte> cells = new List<byte>();

        /// <summary>The cell's byte at the position, 0 outside the grid.</summary>
        public byte GetCell(Vector3 position)
        {
            // FloorToInt rather than a cast, so positions just below the origin fall outside. With
            // cellSize 1, x = origin.x - 0.5 gives i = -1 and the method returns 0.
            int i = Mathf.FloorToInt((position.x - origin.x) / cellSize);
            int j = Mathf.FloorToInt((position.z - origin.z) / cellSize);
            // The Count check covers a cell list shorter than width * depth.
            if (i < 0 || j < 0 || i >= width || j >= depth || j * width + i >= cells.Count) return 0;
            // Cells are stored row by row along x: with width 10, i 3 and j 2 read cells[23].
            return cells[j * width + i];
        }
    }

    /// <summary>
    /// A logic layer: a value per cell of the ground (0..255), turned into an effect between 0 and 1.
    /// </summary>
    public class LogicLayer : AbstractGridLayer
    {
        private List<float> _effects = new List<float>();

        public void ComputeLayerEffect()
        {
            _effects.Clear();
            for (int i = 0; i < cells.Count; i++) _effects.Add(cells[i] / 255f);
        }

        public float GetEffect(Vector3 position)
        {
            // The byte is divided by 255: 128 gives about 0.502, 255 gives 1.
            return GetCell(position) / 255f;
        }
    }

    /// <summary>
    /// An occluder: the cells of the ground that block the view (non-zero bytes).
    /// </summary>
    public class Occluder : AbstractGridLayer
    {
        /// <summary>
        /// True when a blocking cell lies on the segment between the two positions.
        /// </summary>
        public bool IsOccluded(Vector3 from, Vector3 to)
        {
            float distance = Vector3.Distance(from, to);
            // One sample every half cell. Distance 3 with cellSize 1 gives 6 samples, tested at
            // 1/6 to 5/6 of the way. The end positions are never tested, and equal positions give
            // false.
            int samples = Mathf.Max(1, Mathf.CeilToInt(distance / (cellSize * 0.5f)));
            for (int i = 1; i < samples; i++)
            {
                if (GetCell(from + (to - from) * ((float)i / samples)) != 0) return true;
            }
            return false;
        }
    }
}
