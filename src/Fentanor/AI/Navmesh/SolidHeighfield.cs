/*
 * Builds a column model of the ground over a grid: the constructor sizes a Matrix2D of SolidCell,
 * and FillFromTerrain adds one terrain span per cell and then runs MarkAreas. MarkAreas adds
 * renderer boxes as spans and clears walkable flags. OrderSolidSpan, run afterwards on its own,
 * sorts and merges each cell's spans. Each span stores its cell's corner in x and z, so cell
 * centers are found by adding half a cell size.
 */
using System.Collections.Generic;
using Fentanor.AI.Controller.Pathfinding;
using Fentanor.Type;
using GalsaVex.Tools.NavmeshEditor.Controller;
using UnityEngine;

namespace Fentanor.AI.Navmesh
{
    /// <summary>
    /// A grid of cells, i along x (width), j along z (height).
    /// </summary>
    public class Matrix2D<T> where T : new()
    {
        /// <summary>
        /// Row-major storage: cell (i, j) sits at j * width + i, so with width 3, cell (2, 1) is
        /// index 5.
        /// </summary>
        private T[] _cells;

        public int width;

        public int height;

        public Matrix2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            _cells = new T[width * height];
            // Every slot gets its own new T, so the indexer, which has no setter, returns an
            // existing object that callers change in place.
            for (int i = 0; i < _cells.Length; i++) _cells[i] = new T();
        }

        public T this[int i, int j] { get { return _cells[j * width + i]; } }
    }

    public class SolidCell
    {
        public List<SolidSpan> spans = new List<SolidSpan>();
    }

    /// <summary>
    /// A solid column of a cell, from floor to ceil; its top is walkable or not.
    /// </summary>
    public class SolidSpan
    {
        public bool walkable;

        public float xposition;

        public float zposition;

        public float ceil;

        public float floor;

        /// <summary>Dot of the top's normal with the up axis.</summary>
        public float normalDot = 1f;
    }

    /// <summary>
    /// The solid heightfield of the navmesh generator: the ground (terrain heights, the static objects marked
    /// by StaticNavigationController and GameObjectMapController) cut into columns of cellSize, walkable where
    /// the slope's normal is above maxDot, the top above minWalkableY, the mask white and no hole
    /// (HoleNavigationController) holds it.
    /// </summary>
    public class SolidHeighfield
    {
        private Matrix2D<SolidCell> _matrix = null;

        private float _cellSize;

        private float _cellHeight;

        private float _maxDot;

        private Vector3 _origin;

        private float _height;

        private float _solidSpanDelta;

        private float _minWalkableY;

        private Texture2D _mask = null;

        public SolidHeighfield(float width, float depth, float height, float cellSize, float cellHeight, float maxDot, Vector3 origin, float solidSpanDelta, float minWalkableY)
        {
            _cellSize = cellSize;
            _cellHeight = cellHeight;
            _maxDot = maxDot;
            _origin = origin;
            _height = height;
            _solidSpanDelta = solidSpanDelta;
            _minWalkableY = minWalkableY;
            // Counts round up so the grid covers the whole area: width 10 with cellSize 3 gives 4
            // columns; Max keeps at least one cell when width or depth is zero or less.
            _matrix = new Matrix2D<SolidCell>(Mathf.Max(1, Mathf.CeilToInt(width / cellSize)), Mathf.Max(1, Mathf.CeilToInt(depth / cellSize)));
        }

        public Matrix2D<SolidCell> matrix { get { return _matrix; } }

        public float cellSize { get { return _cellSize; } }

        public Vector3 origin { get { return _origin; } }

        /// <summary>The top of the generated volume.</summary>
        public float top { get { return _height > 0f ? _origin.y + _height : float.MaxValue; } }

        /// <summary>
        /// Cells whose pixel is dark (the mask stretched over the grid) are not walkable.
        /// </summary>
        public void SetMask(Texture2D mask)
        {
            _mask = mask;
        }

        public void FillFromTerrain(Terrain terrain)
        {
            for (int i = 0; i < _matrix.width; i++)
            {
                for (int j = 0; j < _matrix.height; j++)
                {
                    float x = _origin.x + i * _cellSize;
                    float z = _origin.z + j * _cellSize;
                    float cx = x + _cellSize / 2f, cz = z + _cellSize / 2f;
                    float ceil = TerrainUtils.GetHeight(terrain, cx, cz, true);
                    // A positive cellHeight snaps the top to steps above origin.y: with origin.y 0
                    // and cellHeight 0.5, a height of 1.3 becomes round(2.6) = 3 steps, so 1.5.
                    if (_cellHeight > 0f) ceil = _origin.y + Mathf.RoundToInt((ceil - _origin.y) / _cellHeight) * _cellHeight;
                    float dx = TerrainUtils.GetHeight(terrain, cx + _cellSize, cz, true) - TerrainUtils.GetHeight(terrain, cx - _cellSize, cz, true);
                    float dz = TerrainUtils.GetHeight(terrain, cx, cz + _cellSize, true) - TerrainUtils.GetHeight(terrain, cx, cz - _cellSize, true);
                    // dx and dz are central differences taken two cells apart, and the y of the
                    // unit normal is the slope's cosine: flat ground gives 1, while dx = 2 *
                    // cellSize gives (-1, 1, 0) normalized, with y about 0.707.
                    float normalDot = new Vector3(-dx, 2f * _cellSize, -dz).normalized.y;
                    // The floor reaches down to origin.y, or to the top itself where the terrain
                    // lies below origin.y.
                    _matrix[i, j].spans.Add(new SolidSpan { xposition = x, zposition = z, floor = Mathf.Min(_origin.y, ceil), ceil = ceil, normalDot = normalDot, walkable = normalDot > _maxDot });
                }
            }
            // Boxes are added before the walkable overrides, so the mask, minWalkableY and holes
            // also act on box spans.
            MarkAreas();
        }

        /// <summary>
        /// Adds the static objects' boxes, then takes the walkable flag from the mask, minWalkableY and the holes.
        /// </summary>
        private void MarkAreas()
        {
            foreach (StaticNavigationController area in Object.FindObjectsOfType<StaticNavigationController>())
            {
                foreach (Renderer renderer in area.GetComponentsInChildren<Renderer>()) AddBox(renderer.bounds, area.walkable);
            }
            foreach (GameObjectMapController map in Object.FindObjectsOfType<GameObjectMapController>())
            {
                foreach (GameObject go in map.walkable)
                {
                    foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>()) AddBox(renderer.bounds, true);
                }
            }
            var holes = new List<Transform3D>();
            foreach (HoleNavigationController controller in Object.FindObjectsOfType<HoleNavigationController>()) holes.AddRange(controller.holes);
            for (int i = 0; i < _matrix.width; i++)
            {
                for (int j = 0; j < _matrix.height; j++)
                {
                    // The mask is sampled by integer scaling: a 256-pixel mask over 64 columns
                    // reads pixel i * 4; with no mask every cell counts as white.
                    Color pixel = _mask != null ? _mask.GetPixel(i * _mask.width / _matrix.width, j * _mask.height / _matrix.height) : Color.white;
                    // Mid gray (0.5 on each channel) sums to exactly 1.5 and stays walkable;
                    // anything darker is masked.
                    bool masked = pixel.r + pixel.g + pixel.b < 1.5f;
                    foreach (SolidSpan span in _matrix[i, j].spans)
                    {
                        // These checks only clear the flag and never set it, so a box added as not
                        // walkable stays so.
                        if (masked || span.ceil < _minWalkableY) span.walkable = false;
                        Vector3 top = new Vector3(span.xposition + _cellSize / 2f, span.ceil, span.zposition + _cellSize / 2f);
                        foreach (Transform3D hole in holes)
                        {
                            if (Inside(hole, top)) span.walkable = false;
                        }
                    }
                }
            }
        }

        private void AddBox(Bounds bounds, bool walkable)
        {
            for (int i = 0; i < _matrix.width; i++)
            {
                for (int j = 0; j < _matrix.height; j++)
                {
                    float cx = _origin.x + (i + 0.5f) * _cellSize, cz = _origin.z + (j + 0.5f) * _cellSize;
                    // A cell takes the box only when its center lies inside the box in x and z,
                    // edges included.
                    if (cx < bounds.min.x || cx > bounds.max.x || cz < bounds.min.z || cz > bounds.max.z) continue;
                    // The box becomes a span from its bottom to its top; normalDot keeps its
                    // default of 1, as a flat top.
                    _matrix[i, j].spans.Add(new SolidSpan { xposition = cx - _cellSize / 2f, zposition = cz - _cellSize / 2f, floor = bounds.min.y, ceil = bounds.max.y, walkable = walkable });
                }
            }
        }

        private static bool Inside(Transform3D hole, Vector3 position)
        {
            // Undoes the hole's Euler rotation, then divides by size so the hole becomes a unit
            // cube or a sphere of diameter 1: for size (4, 2, 4), a point 1.5 along local x gives
            // 0.375, inside.
            Vector3 local = Quaternion.Inverse(Quaternion.Euler(hole.angles)) * (position - hole.position);
            local = new Vector3(local.x / hole.size.x, local.y / hole.size.y, local.z / hole.size.z);
            if (hole.sphere) return local.magnitude <= 0.5f;
            return Mathf.Abs(local.x) <= 0.5f && Mathf.Abs(local.y) <= 0.5f && Mathf.Abs(local.z) <= 0.5f;
        }

        /// <summary>
        /// Sorts each cell's spans from the bottom up and merges those closer than solidSpanDelta (the top one
        /// gives the merged span its surface).
        /// </summary>
        public void OrderSolidSpan()
        {
            for (int i = 0; i < _matrix.width; i++)
            {
                for (int j = 0; j < _matrix.height; j++)
                {
                    List<SolidSpan> spans = _matrix[i, j].spans;
                    spans.Sort((a, b) => a.floor.CompareTo(b.floor));
                    for (int k = 1; k < spans.Count; k++)
                    {
                        SolidSpan below = spans[k - 1], above = spans[k];
                        // A gap of at least solidSpanDelta keeps both; a smaller gap or an overlap
                        // merges: with delta 0.5, spans 0 to 2 and 2.1 to 3 become 0 to 3 with the
                        // upper span's surface.
                        if (above.floor - below.ceil >= _solidSpanDelta) continue;
                        if (above.ceil >= below.ceil)
                        {
                            below.ceil = above.ceil;
                            below.walkable = above.walkable;
                            below.normalDot = above.normalDot;
                        }
                        // Stepping k back compares the grown span with the next one, so a chain of
                        // close spans collapses into one.
                        spans.RemoveAt(k--);
                    }
                }
            }
        }
    }
}
