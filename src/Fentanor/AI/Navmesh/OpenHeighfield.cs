/*
 * Turns the columns of a solid heightfield into open spans, the free space above each solid span.
 * Public passes then refine them into regions, contours and convex rectangles, which are bound
 * into a navmesh graph. The passes share state on the spans and regions and depend on one
 * another's output. LinkNeighboursSpans fills the neighbour links every later pass walks,
 * Trimspans and BorderDetection feed ComputeDistanceField, and OrderSpans gives FindRegions its
 * seeds. MixRegionsConnection feeds MergeSmallRegions, and ComputeRegionsContours feeds
 * ComputeHolesAndIslands and ComputeMandatoriesVertices. FindSubRegions fills each region's cells
 * and sub-region graph, and GenerateConvexNavMesh runs it when it has not run yet.
 */
using System.Collections.Generic;
using System.Linq;
using Fentanor.Collection;
using Fentanor.Type.Shape;
using UnityEngine;

namespace Fentanor.AI.Navmesh
{
    /// <summary>
    /// The open spans of one column, one per solid span, in the same order as the solid spans.
    /// </summary>
    public class OpenCell
    {
        public List<OpenSpan> spans = new List<OpenSpan>();
    }

    /// <summary>
    /// The free space above a solid span, from its floor (the ground) to the next solid span.
    /// </summary>
    public class OpenSpan
    {
        /// <summary>
        /// Set at construction from the solid span and the clearance, and cleared by Trimspans; the
        /// passes scan only walkable spans.
        /// </summary>
        public bool walkable;

        /// <summary>
        /// The column's x and z, with the solid span's top as the height; used for distances
        /// between contour spans.
        /// </summary>
        public Vector3 originalPosition;

        /// <summary>
        /// The floor of the next solid span up or, for the highest one, the larger of its own top
        /// and the heightfield's top.
        /// </summary>
        public float ceil;

        public float floor;

        /// <summary>
        /// The number of non-null links in neighbours, recounted by LinkNeighboursSpans.
        /// </summary>
        public int numNeighbours;

        /// <summary>
        /// 0 on a border; after ComputeDistanceField, the number of steps to the nearest border, or
        /// int.MaxValue when no border can be reached through the links.
        /// </summary>
        public int borderDistance;

        /// <summary>
        /// Column indexes of the span in the matrix, used to find the next cells and the grid
        /// corners.
        /// </summary>
        internal int i;

        internal int j;

        /// <summary>The spans an agent steps to in the next cells: -x, +z, +x, -z.</summary>
        internal OpenSpan[] neighbours = new OpenSpan[4];

        /// <summary>
        /// Null until FindRegions runs, and null again for a span left out of every region.
        /// </summary>
        internal Region region = null;
    }

    /// <summary>
    /// A connected walkable area of the open heightfield, its borders, contours (the outer one first, then its
    /// holes), the contour spans kept as vertices and its convex sub-regions.
    /// </summary>
    public class Region
    {
        public List<OpenSpan> spans = new List<OpenSpan>();

        /// <summary>
        /// Filled by ComputeRegionBorder.
        /// </summary>
        public List<OpenSpan> borders = new List<OpenSpan>();

        /// <summary>
        /// Derived from the region's index, for display only.
        /// </summary>
        public Color color;

        /// <summary>
        /// Filled by MixRegionsConnection from the outgoing links of the region's spans.
        /// </summary>
        public List<Region> connectedRegions = new List<Region>();

        /// <summary>
        /// Filled by ComputeRegionsContours: each contour lists its spans in walking order, naming
        /// a span once for each run of its sides.
        /// </summary>
        public List<List<OpenSpan>> contours = new List<List<OpenSpan>>();

        /// <summary>
        /// One list per contour, at the same index as in contours.
        /// </summary>
        public List<List<OpenSpan>> mandatoryVertices = new List<List<OpenSpan>>();

        /// <summary>
        /// Replaced by FindSubRegions with a graph holding one node per rectangle of the region.
        /// </summary>
        public Graph<Polygon> subRegionGraph = new Graph<Polygon>();

        /// <summary>Signed area of each contour (cells): positive for the outer one, negative for a hole.</summary>
        internal List<float> contourAreas = new List<float>();

        /// <summary>The turns of each contour: the span after each corner.</summary>
        internal List<List<OpenSpan>> contourCorners = new List<List<OpenSpan>>();

        /// <summary>
        /// The region's spans by cell key i + j * width; filled by FindSubRegions and read when
        /// building outlines and binding edges.
        /// </summary>
        internal Dictionary<int, OpenSpan> cells = new Dictionary<int, OpenSpan>();
    }

    /// <summary>
    /// The open heightfield of the navmesh generator: where agents can stand (clearance above deltaHeight) and
    /// step (height change under stepHeight), cut into regions and convex sub-regions, joined into a navmesh.
    /// </summary>
    public class OpenHeighfield
    {
        /// <summary>
        /// Direction d moves by (DX[d], DZ[d]): 0 is -x, 1 is +z, 2 is +x and 3 is -z, the same
        /// order as neighbours.
        /// </summary>
        private static readonly int[] DX = { -1, 0, 1, 0 };

        private static readonly int[] DZ = { 0, 1, 0, -1 };

        /// <summary>
        /// Same width and height as the solid heightfield's matrix.
        /// </summary>
        private Matrix2D<OpenCell> _matrix = null;

        private float _deltaHeight;

        private float _stepHeight;

        private float _cellSize;

        private Vector3 _origin;

        /// <summary>
        /// Filled by OrderSpans; FindRegions takes its seeds in this order.
        /// </summary>
        private List<OpenSpan> _orderedSpans = new List<OpenSpan>();

        private List<Region> _regions = new List<Region>();

        /// <summary>
        /// Null until FindSubRegions runs, which is how GenerateConvexNavMesh knows it must run it.
        /// </summary>
        private List<SubRegion> _subRegions = null;

        /// <summary>
        /// The largest border distance reached by ComputeDistanceField.
        /// </summary>
        private float _maxBorderDist = 0f;

        private Dictionary<int, GraphNode<Polygon>> _regionIdToGraphNode = null;

        /// <summary>
        /// One rectangle of a region: corners holds the grid-corner keys along its outline, in
        /// order, and its polygon is built from the same points.
        /// </summary>
        private class SubRegion
        {
            public Region region;
            public List<long> corners = new List<long>();
            public Polygon polygon;
        }

        public OpenHeighfield(SolidHeighfield solid, float deltaHeight, float stepHeight)
        {
            _deltaHeight = deltaHeight;
            _stepHeight = stepHeight;
            _cellSize = solid.cellSize;
            _origin = solid.origin;
            _matrix = new Matrix2D<OpenCell>(solid.matrix.width, solid.matrix.height);
            for (int i = 0; i < _matrix.width; i++)
            {
                for (int j = 0; j < _matrix.height; j++)
                {
                    List<SolidSpan> solids = solid.matrix[i, j].spans;
                    for (int k = 0; k < solids.Count; k++)
                    {
                        SolidSpan s = solids[k];
                        // With solid spans from 0 to 1 and from 3 to 4 in one column, the lower
                        // open span runs from 1 to 3, a clearance of 2.
                        float ceil = k + 1 < solids.Count ? solids[k + 1].floor : Mathf.Max(s.ceil, solid.top);
                        // A walkable span needs a walkable solid span and at least deltaHeight of
                        // clearance; the top span's clearance is the heightfield's top minus its
                        // own top, or 0 when that top is lower.
                        _matrix[i, j].spans.Add(new OpenSpan { i = i, j = j, floor = s.ceil, ceil = ceil, originalPosition = new Vector3(s.xposition, s.ceil, s.zposition), walkable = s.walkable && ceil - s.ceil >= deltaHeight });
                    }
                }
            }
        }

        public Matrix2D<OpenCell> matrix { get { return _matrix; } }

        public float maxBorderDist { get { return _maxBorderDist; } }

        /// <summary>The navmesh node of each convex sub-region, by its polygon's id.</summary>
        public Dictionary<int, GraphNode<Polygon>> regionIdToGraphNode { get { return _regionIdToGraphNode; } }

        /// <summary>
        /// The regions; a copy of the list when copy is true.
        /// </summary>
        public List<Region> GetRegions(bool copy = true)
        {
            // Only the list is copied; the Region objects are shared.
            return copy ? new List<Region>(_regions) : _regions;
        }

        /// <summary>
        /// Yields row by row, with j outer and i inner, and this order breaks ties in OrderSpans.
        /// Walkable is read as the enumeration goes, so changing it mid-loop changes what is
        /// yielded.
        /// </summary>
        private IEnumerable<OpenSpan> WalkableSpans()
        {
            for (int j = 0; j < _matrix.height; j++)
            {
                for (int i = 0; i < _matrix.width; i++)
                {
                    foreach (OpenSpan span in _matrix[i, j].spans)
                    {
                        if (span.walkable) yield return span;
                    }
                }
            }
        }

        /// <summary>
        /// Links each walkable span to the walkable span of each next cell it can step to with enough room.
        /// </summary>
        public void LinkNeighboursSpans()
        {
            // Every span is reset, walkable or not, so spans Trimspans made unwalkable lose their
            // old links.
            for (int i = 0; i < _matrix.width; i++)
            {
                for (int j = 0; j < _matrix.height; j++)
                {
                    foreach (OpenSpan span in _matrix[i, j].spans)
                    {
                        span.numNeighbours = 0;
                        for (int d = 0; d < 4; d++) span.neighbours[d] = null;
                    }
                }
            }
            // Only walkable spans get links, and only to walkable spans.
            foreach (OpenSpan span in WalkableSpans())
            {
                for (int d = 0; d < 4; d++)
                {
                    int i = span.i + DX[d], j = span.j + DZ[d];
                    if (i < 0 || j < 0 || i >= _matrix.width || j >= _matrix.height) continue;
                    foreach (OpenSpan other in _matrix[i, j].spans)
                    {
                        // The step between the two floors may be at most stepHeight.
                        if (!other.walkable || Mathf.Abs(other.floor - span.floor) > _stepHeight) continue;
                        // The room the two spans share must hold deltaHeight: floors 1 and 1.5
                        // with ceilings 3 and 2.2 share 2.2 - 1.5 = 0.7.
                        if (Mathf.Min(span.ceil, other.ceil) - Mathf.Max(span.floor, other.floor) < _deltaHeight) continue;
                        span.neighbours[d] = other;
                        span.numNeighbours++;
                        // One link per direction: the first span in the next column that
                        // qualifies.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Takes one span off every walkable border (the agents' margin).
        /// </summary>
        public void Trimspans()
        {
            // Collected first and cleared after the scan, so each call removes exactly one ring of
            // border spans; relinking then leaves the new edge spans with fewer than four links.
            var trimmed = new List<OpenSpan>();
            foreach (OpenSpan span in WalkableSpans())
            {
                if (span.numNeighbours < 4) trimmed.Add(span);
            }
            foreach (OpenSpan span in trimmed) span.walkable = false;
            LinkNeighboursSpans();
        }

        public void BorderDetection()
        {
            // Only the zeros matter, because ComputeDistanceField sets every non-zero value to
            // int.MaxValue before spreading.
            foreach (OpenSpan span in WalkableSpans()) span.borderDistance = span.numNeighbours < 4 ? 0 : 1;
        }

        /// <summary>
        /// Each walkable span's distance (in spans) to the nearest border.
        /// </summary>
        public void ComputeDistanceField()
        {
            // A breadth-first search from all border spans at once; since every step costs 1, a
            // span gets its shortest count the first time it is reached.
            var queue = new Queue<OpenSpan>();
            foreach (OpenSpan span in WalkableSpans())
            {
                if (span.borderDistance == 0) queue.Enqueue(span);
                else span.borderDistance = int.MaxValue;
            }
            _maxBorderDist = 0f;
            while (queue.Count > 0)
            {
                OpenSpan span = queue.Dequeue();
                // Spans never reached keep int.MaxValue and do not count toward the maximum.
                _maxBorderDist = Mathf.Max(_maxBorderDist, span.borderDistance);
                foreach (OpenSpan next in span.neighbours)
                {
                    // Follows only the span's own outgoing links: the border spans at 0 give the
                    // spans they link to 1, those spans give theirs 2, and so on.
                    if (next == null || next.borderDistance <= span.borderDistance + 1) continue;
                    next.borderDistance = span.borderDistance + 1;
                    queue.Enqueue(next);
                }
            }
        }

        /// <summary>
        /// The walkable spans, farthest from the borders first: the seeds of the regions.
        /// </summary>
        public void OrderSpans()
        {
            _orderedSpans = new List<OpenSpan>(WalkableSpans());
            var order = new Dictionary<OpenSpan, int>();
            for (int k = 0; k < _orderedSpans.Count; k++) order[_orderedSpans[k]] = k;
            // Puts greater border distance first and, on equal distance, keeps the row-by-row
            // order recorded in the dictionary, because List.Sort does not keep equal items in
            // place.
            _orderedSpans.Sort((a, b) => a.borderDistance != b.borderDistance ? b.borderDistance.CompareTo(a.borderDistance) : order[a].CompareTo(order[b]));
        }

        /// <summary>
        /// Flood fills the linked walkable spans from the seeds: one region per connected area.
        /// </summary>
        public void FindRegions()
        {
            _regions.Clear();
            // Cleared first so that regions from an earlier run do not block the flood.
            foreach (OpenSpan seed in _orderedSpans) seed.region = null;
            foreach (OpenSpan seed in _orderedSpans)
            {
                // A span already claimed by the flood of an earlier, deeper seed starts no region.
                if (seed.region != null) continue;
                var region = new Region();
                _regions.Add(region);
                var queue = new Queue<OpenSpan>();
                seed.region = region;
                queue.Enqueue(seed);
                while (queue.Count > 0)
                {
                    OpenSpan span = queue.Dequeue();
                    region.spans.Add(span);
                    foreach (OpenSpan next in span.neighbours)
                    {
                        if (next == null || next.region != null) continue;
                        // Marked when queued rather than when taken, so each span enters the queue
                        // only once.
                        next.region = region;
                        queue.Enqueue(next);
                    }
                }
            }
            // Colors follow the region index, so they are recomputed whenever the list changes.
            ColorRegions();
        }

        private void ColorRegions()
        {
            // Each channel is the index times a constant, modulo 255: region 1 gets 97/255, 57/255
            // and 151/255, and region 0 is black.
            for (int k = 0; k < _regions.Count; k++) _regions[k].color = new Color((k * 97 % 255) / 255f, (k * 57 % 255) / 255f, (k * 151 % 255) / 255f, 1f);
        }

        /// <summary>
        /// Each region's connected regions: those one of its spans steps to.
        /// </summary>
        public void MixRegionsConnection()
        {
            foreach (Region region in _regions)
            {
                region.connectedRegions.Clear();
                foreach (OpenSpan span in region.spans)
                {
                    foreach (OpenSpan next in span.neighbours)
                    {
                        // Spans without a region are skipped, and each connected region is listed
                        // once.
                        if (next != null && next.region != region && next.region != null && !region.connectedRegions.Contains(next.region)) region.connectedRegions.Add(next.region);
                    }
                }
            }
        }

        /// <summary>
        /// A region of fewer spans than size joins its largest connected region, or is left out.
        /// </summary>
        public void MergeSmallRegions(int size)
        {
            // Walked backward so that removing an entry leaves the indexes still to visit
            // unchanged.
            for (int k = _regions.Count - 1; k >= 0; k--)
            {
                Region region = _regions[k];
                if (region.spans.Count >= size) continue;
                Region target = null;
                foreach (Region other in region.connectedRegions)
                {
                    // The target is the connected region, still in the list, with the most spans;
                    // on equal counts the first one met stays. Regions removed earlier in this
                    // loop are skipped.
                    if (_regions.Contains(other) && (target == null || other.spans.Count > target.spans.Count)) target = other;
                }
                foreach (OpenSpan span in region.spans)
                {
                    // With no target, the spans lose their region and belong to none.
                    span.region = target;
                    if (target != null) target.spans.Add(span);
                }
                _regions.RemoveAt(k);
            }
            // Recolored and relinked because the indexes and memberships changed.
            ColorRegions();
            MixRegionsConnection();
        }

        private static int SameRegionNeighbours(OpenSpan span)
        {
            int count = 0;
            foreach (OpenSpan next in span.neighbours)
            {
                // Counts links to spans of the same region, from 0 to 4; a missing link counts as
                // different.
                if (next != null && next.region == span.region) count++;
            }
            return count;
        }

        private static void MoveTo(OpenSpan span, Region region)
        {
            // Keeps span.region and the span lists of both regions in step.
            if (span.region != null) span.region.spans.Remove(span);
            span.region = region;
            if (region != null) region.spans.Add(span);
        }

        /// <summary>
        /// A span joined to its region by a single neighbour goes to another region it steps to, if any.
        /// </summary>
        public void FixOnePathSpans()
        {
            foreach (OpenSpan span in WalkableSpans())
            {
                // Only spans joined to their region by exactly one link can move; a span with more
                // links, or with none, stays.
                if (span.region == null || SameRegionNeighbours(span) != 1) continue;
                // The first neighbour of another region, in direction order -x, +z, +x, -z, takes
                // the span. A move changes the counts of spans scanned after it in the same pass.
                foreach (OpenSpan next in span.neighbours)
                {
                    if (next != null && next.region != null && next.region != span.region)
                    {
                        MoveTo(span, next.region);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// A walkable span with no region, or cut from its region, takes the region of a span it steps to;
        /// one with none is left out.
        /// </summary>
        public void FixOrphansSpans()
        {
            // Repeats until a full pass moves nothing, because a moved span can leave a neighbour
            // cut off from its region.
            bool changed = true;
            while (changed)
            {
                changed = false;
                foreach (OpenSpan span in WalkableSpans())
                {
                    // A span stays when it has a same-region link or is alone in its region;
                    // otherwise it goes to its first neighbour of another region, and with no such
                    // neighbour it stays where it is.
                    if (span.region != null && (SameRegionNeighbours(span) > 0 || span.region.spans.Count == 1)) continue;
                    foreach (OpenSpan next in span.neighbours)
                    {
                        if (next != null && next.region != null && next.region != span.region)
                        {
                            MoveTo(span, next.region);
                            changed = true;
                            break;
                        }
                    }
                }
            }
            // Drops the regions emptied by the moves here or in FixOnePathSpans.
            _regions.RemoveAll(r => r.spans.Count == 0);
        }

        /// <summary>
        /// Each region's spans next to another region or to no walkable span.
        /// </summary>
        public void ComputeRegionBorder()
        {
            foreach (Region region in _regions)
            {
                region.borders.Clear();
                foreach (OpenSpan span in region.spans)
                {
                    // A span with fewer than 4 same-region links touches another region or the
                    // edge of the walkable area.
                    if (SameRegionNeighbours(span) < 4) region.borders.Add(span);
                }
            }
        }

        /// <summary>
        /// A grid corner, numbered over width + 1 columns because a row of width cells has width +
        /// 1 corners. With width 4, corner (2, 3) is 2 + 3 * 5 = 17, and 17 % 5 = 2 and 17 / 5 = 3
        /// decode it.
        /// </summary>
        private long Corner(int i, int j)
        {
            return i + (long)j * (_matrix.width + 1);
        }

        /// <summary>
        /// Each region's contours: the loops of its cells' sides facing out, counter-clockwise around the
        /// region, clockwise around its holes, as the spans along them.
        /// </summary>
        public void ComputeRegionsContours()
        {
            foreach (Region region in _regions)
            {
                region.contours.Clear();
                region.contourAreas.Clear();
                region.contourCorners.Clear();
                // The outline sides, each with its start and end corners, owning span and
                // direction; outgoing lists the sides by start corner.
                var outgoing = new Dictionary<long, List<int>>();
                var starts = new List<long>();
                var ends = new List<long>();
                var owners = new List<OpenSpan>();
                var directions = new List<int>();
                foreach (OpenSpan span in region.spans)
                {
                    for (int d = 0; d < 4; d++)
                    {
                        // Only sides with no link to a same-region span are outline sides.
                        if (span.neighbours[d] != null && span.neighbours[d].region == region) continue;
                        int i = span.i, j = span.j;
                        // Each side runs with the region on its left: for a lone cell at (i, j)
                        // the sides go from (i, j) to (i+1, j) to (i+1, j+1) to (i, j+1) and back.
                        starts.Add(d == 0 ? Corner(i, j + 1) : d == 1 ? Corner(i + 1, j + 1) : d == 2 ? Corner(i + 1, j) : Corner(i, j));
                        ends.Add(d == 0 ? Corner(i, j) : d == 1 ? Corner(i, j + 1) : d == 2 ? Corner(i + 1, j + 1) : Corner(i + 1, j));
                        owners.Add(span);
                        directions.Add(d);
                        if (!outgoing.ContainsKey(starts[starts.Count - 1])) outgoing[starts[starts.Count - 1]] = new List<int>();
                        outgoing[starts[starts.Count - 1]].Add(starts.Count - 1);
                    }
                }
                var used = new bool[starts.Count];
                for (int first = 0; first < starts.Count; first++)
                {
                    if (used[first]) continue;
                    var contour = new List<OpenSpan>();
                    var turns = new List<OpenSpan>();
                    float area = 0f;
                    int edge = first;
                    // Follows the sides end to start until it comes back to the first side, which
                    // is already marked, or reaches a corner with no free side.
                    while (edge >= 0 && !used[edge])
                    {
                        used[edge] = true;
                        // A run of sides owned by the same span names that span once.
                        if (contour.Count == 0 || contour[contour.Count - 1] != owners[edge]) contour.Add(owners[edge]);
                        long a = starts[edge], b = ends[edge], w = _matrix.width + 1;
                        // A shoelace sum over the corners' (i, j): for the lone cell it adds 0 + 1
                        // + 1 + 0 = 2, so the area is 1, which is positive for an outline going
                        // round the region.
                        area += (a % w) * (b / w) - (b % w) * (a / w);
                        int following = -1;
                        List<int> candidates;
                        if (!outgoing.TryGetValue(b, out candidates)) candidates = new List<int>();
                        foreach (int candidate in candidates)
                        {
                            // At a corner with several outgoing sides, as where two cells touch
                            // only diagonally, the first free side is taken; the first side is
                            // also accepted so that the loop can close.
                            if (!used[candidate] || candidate == first)
                            {
                                following = candidate;
                                break;
                            }
                        }
                        // A change of direction between two sides marks a turn, recorded as the
                        // span that owns the next side.
                        if (following >= 0 && directions[following] != directions[edge]) turns.Add(owners[following]);
                        edge = following;
                    }
                    // A loop that ends on the span it started with names that span only once.
                    if (contour.Count > 1 && contour[0] == contour[contour.Count - 1]) contour.RemoveAt(contour.Count - 1);
                    region.contours.Add(contour);
                    region.contourAreas.Add(area / 2f);
                    region.contourCorners.Add(turns);
                }
            }
        }

        /// <summary>
        /// Puts each region's outer contour first and its holes after it.
        /// </summary>
        public void ComputeHolesAndIslands()
        {
            foreach (Region region in _regions)
            {
                // Sorted by signed area, largest first, so the positive outer contour leads and
                // the negative holes follow; Linq's ordering keeps equal areas in their earlier
                // order.
                List<int> order = Enumerable.Range(0, region.contours.Count).OrderByDescending(k => region.contourAreas[k]).ToList();
                region.contours = order.Select(k => region.contours[k]).ToList();
                region.contourAreas = order.Select(k => region.contourAreas[k]).ToList();
                region.contourCorners = order.Select(k => region.contourCorners[k]).ToList();
            }
        }

        /// <summary>
        /// The contour spans kept as vertices: those at the contour's turns, and one at least every distance.
        /// </summary>
        public void ComputeMandatoriesVertices(float distance)
        {
            foreach (Region region in _regions)
            {
                region.mandatoryVertices.Clear();
                for (int k = 0; k < region.contours.Count; k++)
                {
                    var vertices = new List<OpenSpan>();
                    OpenSpan last = null;
                    foreach (OpenSpan span in region.contours[k])
                    {
                        bool turn = region.contourCorners[k].Contains(span);
                        // The first span and every turn are kept; between them, a span is kept
                        // once it lies at least distance from the last one kept. With distance 3
                        // along a straight run of spans 1 apart, spans 0, 3 and 6 are kept. A
                        // distance of 0 or less keeps only the first span and the turns.
                        if (turn || last == null || (distance > 0f && Vector3.Distance(last.originalPosition, span.originalPosition) >= distance))
                        {
                            vertices.Add(span);
                            last = span;
                        }
                    }
                    region.mandatoryVertices.Add(vertices);
                }
            }
        }

        /// <summary>
        /// Cuts each region into rectangles of its cells (convex), each rectangle's outline holding the
        /// corners of the rectangles next to it, so that neighbours share whole edges; a region's sub-region
        /// graph binds its rectangles through those edges.
        /// </summary>
        public void FindSubRegions()
        {
            // The rectangles of all regions go into one list, with index k matching
            // _subRegions[k], and corners gathers the four corners of every rectangle.
            _subRegions = new List<SubRegion>();
            var rectangles = new List<int[]>();
            var corners = new HashSet<long>();
            foreach (Region region in _regions)
            {
                region.cells.Clear();
                // The key is per column, so a later span of the same region in the same column
                // replaces an earlier one.
                foreach (OpenSpan span in region.spans) region.cells[span.i + span.j * _matrix.width] = span;
                var spans = new List<OpenSpan>(region.spans);
                // Sorted by row and then column, so each rectangle starts at the lowest, then
                // leftmost, free cell.
                spans.Sort((a, b) => a.j != b.j ? a.j.CompareTo(b.j) : a.i.CompareTo(b.i));
                var assigned = new HashSet<OpenSpan>();
                foreach (OpenSpan start in spans)
                {
                    if (assigned.Contains(start)) continue;
                    var row = new List<OpenSpan> { start };
                    // The first row grows in +x as long as its cells stay in the region and free.
                    for (OpenSpan next = start.neighbours[2]; next != null && next.region == region && !assigned.Contains(next); next = next.neighbours[2]) row.Add(next);
                    int top = start.j;
                    while (true)
                    {
                        var above = new List<OpenSpan>();
                        foreach (OpenSpan span in row)
                        {
                            OpenSpan up = span.neighbours[1];
                            // A row above counts only if each cell's +z link is in the region,
                            // free, and the +x link of the cell above the previous one.
                            if (up == null || up.region != region || assigned.Contains(up) || (above.Count > 0 && above[above.Count - 1].neighbours[2] != up)) break;
                            above.Add(up);
                        }
                        // A partial row stops the growth, so every row of the rectangle has the
                        // same length.
                        if (above.Count < row.Count) break;
                        foreach (OpenSpan span in row) assigned.Add(span);
                        row = above;
                        top++;
                    }
                    // The last row is marked here, because a row is otherwise marked only when a
                    // row above it is taken.
                    foreach (OpenSpan span in row) assigned.Add(span);
                    // Corner coordinates with exclusive ends: starting at (2, 5) with 3 cells per
                    // row and two rows added gives {2, 5, 5, 8}.
                    int[] rectangle = { start.i, start.j, start.i + row.Count, top + 1 };
                    rectangles.Add(rectangle);
                    _subRegions.Add(new SubRegion { region = region });
                    corners.Add(Corner(rectangle[0], rectangle[1]));
                    corners.Add(Corner(rectangle[2], rectangle[1]));
                    corners.Add(Corner(rectangle[2], rectangle[3]));
                    corners.Add(Corner(rectangle[0], rectangle[3]));
                }
            }
            for (int k = 0; k < _subRegions.Count; k++)
            {
                SubRegion sub = _subRegions[k];
                int i0 = rectangles[k][0], j0 = rectangles[k][1], i1 = rectangles[k][2], j1 = rectangles[k][3];
                var points = new List<Vector3>();
                // The outline runs counter-clockwise along the bottom, right, top and left sides.
                // Each side starts at the rectangle's own corner and adds a point wherever another
                // rectangle has a corner on it, so two rectangles side by side list the same
                // points on their shared side.
                for (int i = i0; i < i1; i++) AddCorner(sub, points, corners, i, j0, i == i0, i0, j0, i1, j1);
                for (int j = j0; j < j1; j++) AddCorner(sub, points, corners, i1, j, j == j0, i0, j0, i1, j1);
                for (int i = i1; i > i0; i--) AddCorner(sub, points, corners, i, j1, i == i1, i0, j0, i1, j1);
                for (int j = j1; j > j0; j--) AddCorner(sub, points, corners, i0, j, j == j1, i0, j0, i1, j1);
                sub.polygon = new Polygon(points.ToArray());
            }
            foreach (Region region in _regions)
            {
                // Each region's graph is replaced, dropping the nodes of earlier runs.
                region.subRegionGraph = new Graph<Polygon>();
                region.subRegionGraph.SetContainsFunction(NavmeshUtils.NearPolygon);
            }
            var nodes = new Dictionary<SubRegion, GraphNode<Polygon>>();
            foreach (SubRegion sub in _subRegions)
            {
                nodes[sub] = new GraphNode<Polygon>(sub.polygon);
                sub.region.subRegionGraph.AddNode(nodes[sub]);
            }
            // With no graph given, only sub-regions of the same region are bound, in their
            // region's graph.
            BindSharedEdges(nodes, null);
        }

        private void AddCorner(SubRegion sub, List<Vector3> points, HashSet<long> corners, int i, int j, bool own, int i0, int j0, int i1, int j1)
        {
            if (!own && !corners.Contains(Corner(i, j))) return;
            // The height is the floor of the rectangle's cell nearest the corner: corner (i1, j1)
            // takes cell (i1 - 1, j1 - 1).
            OpenSpan span = sub.region.cells[Mathf.Clamp(i, i0, i1 - 1) + Mathf.Clamp(j, j0, j1 - 1) * _matrix.width];
            sub.corners.Add(Corner(i, j));
            // x and z place the corner on the grid from the origin, one cellSize per step.
            points.Add(new Vector3(_origin.x + i * _cellSize, span.floor, _origin.z + j * _cellSize));
        }

        /// <summary>
        /// Binds the sub-regions sharing an edge whose spans step to each other: in the graph given, or in
        /// their region's graph when both are of the same region.
        /// </summary>
        private void BindSharedEdges(Dictionary<SubRegion, GraphNode<Polygon>> nodes, Graph<Polygon> graph)
        {
            // Each outline side, as its ordered corner pair, maps to its sub-region and its rank
            // in that outline. Two counter-clockwise outlines that share a side list it in
            // opposite directions, so the match is looked up as (b, a).
            var edges = new Dictionary<(long, long), KeyValuePair<SubRegion, int>>();
            foreach (SubRegion sub in _subRegions)
            {
                for (int k = 0; k < sub.corners.Count; k++) edges[(sub.corners[k], sub.corners[(k + 1) % sub.corners.Count])] = new KeyValuePair<SubRegion, int>(sub, k);
            }
            long w = _matrix.width + 1;
            for (int index = 0; index < _subRegions.Count; index++)
            {
                SubRegion sub = _subRegions[index];
                for (int k = 0; k < sub.corners.Count; k++)
                {
                    long a = sub.corners[k], b = sub.corners[(k + 1) % sub.corners.Count];
                    KeyValuePair<SubRegion, int> other;
                    // Each pair is bound once, from the sub-region earlier in the list; without a
                    // graph, pairs from different regions are skipped.
                    if (!edges.TryGetValue((b, a), out other) || _subRegions.IndexOf(other.Key) <= index || (graph == null && other.Key.region != sub.region)) continue;
                    int ai = (int)(a % w), aj = (int)(a / w);
                    int di = System.Math.Sign((int)(b % w) - ai), dj = System.Math.Sign((int)(b / w) - aj);
                    // The cell on the left of the side, inside this rectangle: a side from (3, 2)
                    // to (3, 3) has inside cell (2, 2) and outside cell (3, 2).
                    int inI = di > 0 || dj < 0 ? ai : ai - 1, inJ = di > 0 || dj > 0 ? aj : aj - 1;
                    OpenSpan inside, outside;
                    // The side is bound only if the cell at its first corner links to the cell
                    // across the side in the other region, so that an edge joins areas an agent
                    // can step between.
                    if (!sub.region.cells.TryGetValue(inI + inJ * _matrix.width, out inside) || !other.Key.region.cells.TryGetValue(inI + dj + (inJ - di) * _matrix.width, out outside) || System.Array.IndexOf(inside.neighbours, outside) < 0) continue;
                    // Weighted by the distance between the two centers, with a connection holding
                    // each side's rank in its own outline, this sub-region's first.
                    GraphNode<Polygon> from = nodes[sub], to = nodes[other.Key];
                    (graph ?? sub.region.subRegionGraph).BindNodes(from, to, Vector3.Distance(from.content.center, to.content.center), new PolygonEdgeConnection(k, other.Value));
                }
            }
        }

        /// <summary>
        /// The navmesh: every convex sub-region, bound to the ones it shares an edge with.
        /// </summary>
        public Graph<Polygon> GenerateConvexNavMesh()
        {
            // A call after FindSubRegions reuses its rectangles instead of cutting them again.
            if (_subRegions == null) FindSubRegions();
            var navmesh = new Graph<Polygon>();
            navmesh.SetContainsFunction(NavmeshUtils.NearPolygon);
            // Keyed by polygon id, one node per rectangle.
            _regionIdToGraphNode = new Dictionary<int, GraphNode<Polygon>>();
            var nodes = new Dictionary<SubRegion, GraphNode<Polygon>>();
            foreach (SubRegion sub in _subRegions)
            {
                // New nodes, separate from the nodes of the regions' graphs.
                nodes[sub] = new GraphNode<Polygon>(sub.polygon);
                navmesh.AddNode(nodes[sub]);
                _regionIdToGraphNode[sub.polygon.id] = nodes[sub];
            }
            // With a graph given, edges between regions are bound too, and all of them go into the
            // navmesh.
            BindSharedEdges(nodes, navmesh);
            return navmesh;
        }
    }
}
