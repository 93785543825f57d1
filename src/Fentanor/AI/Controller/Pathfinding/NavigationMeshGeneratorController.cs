/*
 * Runs a staged navigation mesh build inside the editor, one stage per OnRenderObject call, and
 * draws optional debug views of each stage in OnDrawGizmos. FindTerrain sets the terrain and
 * origin, and BuildNavMesh only arms the build by setting computing and step to 1. Each later
 * render call runs the stage for the current step, sets message to the next stage's text and
 * advances step. Stages 1 and 2 build the solid and then the open heightfield, and stages 3 to 16
 * refine the open heightfield. ComputeNavMesh then turns the result into a polygon graph.
 */
using UnityEngine;
using System.Diagnostics;
using System.Collections;
using Fentanor.AI.Navmesh;
using Fentanor.Collections.Graph;
using Fentanor.Type.Shape;
using Fentanor.Collection;
using System.Collections.Generic;

namespace Fentanor.AI.Controller.Pathfinding
{
	/// <summary>
	/// ExecuteInEditMode lets OnRenderObject, and with it the staged build, run in the editor
	/// without entering play mode.
	/// </summary>
	[ExecuteInEditMode]
	[AddComponentMenu("Fentanor/Pathfinding/NavigationMeshGenerator")]
	[HelpURL("https://wiki.example/confluence/display/OWL/Navigation+mesh+generator")]
	public class NavigationMeshGeneratorController : MonoBehaviour
	{
		public NavigationMeshController navmeshController = null;

		/// <summary>
		/// Each display flag turns on one debug view in OnDrawGizmos, and each view runs only once
		/// its heightfield exists.
		/// </summary>
		[HideInInspector]
		public bool			displayDimension			= false;
		[HideInInspector]
		public bool			displaySolidHeightField	= false;
		[HideInInspector]
		public bool			displayOpenHeightField		= false;
		[HideInInspector]
		public bool			displaySpanNormals			= false;
		[HideInInspector]
		public bool			displayNeighboursField		= false;
		[HideInInspector]
		public bool			displayBorders				= false;
		[HideInInspector]
		public bool			displayDistanceField		= false;
		[HideInInspector]
		public bool			displayRegions				= false;
		[HideInInspector]
		public bool			displayRegionsBorder		= false;
		[HideInInspector]
		public bool			displayRegionsContour		= false;
		[HideInInspector]
		public bool			displayRegionsConnection	= false;
		[HideInInspector]
		public bool			displayMandatoriesVertices	= false;
		[HideInInspector]
		public bool			displaySimplifiedRegions	= false;
		[HideInInspector]
		public bool			displayConvexSubRegions		= false;
        
		/// <summary>
		/// True while the staged build runs; only then does OnRenderObject advance, and
		/// OnDrawGizmos draws nothing so partly built data is never shown.
		/// </summary>
		[HideInInspector]
		public bool	computing 	= false;
		/// <summary>
		/// Index of the next stage, where 1 to 16 do work and any other value ends the build in the
		/// default case; NonSerialized keeps it out of the saved scene.
		/// </summary>
		[System.NonSerialized]
        [HideInInspector]
		public int		step	= 0;
        /// <summary>
        /// After stage 16 and the closing default case, step ends at this same value of 18.
        /// </summary>
        [HideInInspector]
        public int numStep = 18;
        /// <summary>
        /// Describes the stage that the next OnRenderObject call will run.
        /// </summary>
        [HideInInspector]
		public string message = "";
        
		/// <summary>
		/// Size of the build volume; DisplayDimension draws it as a box starting at the transform
		/// position.
		/// </summary>
		[Header("Dimension")]
		public float width 		= 0f;
		public float depth 		= 0f;
		public float height 		= 0f;

		/// <summary>
		/// With the default float.MinValue, Mathf.Max in DisplayDimension keeps the transform's own
		/// y.
		/// </summary>
		public float minWalkableY = float.MinValue;

		/// <summary>
		/// cellSize is the horizontal edge of a grid cell and cellheight its vertical step, and
		/// every debug cube is sized from them.
		/// </summary>
		[Header("Cell")]
		public float cellSize 	= 0f;
		public float cellheight = 0f;

        /// <summary>
        /// DisplaySpanNormals compares each span's normalDot with this threshold, shading spans
        /// above it green and the rest red.
        /// </summary>
        [Header("Normal")]
		public float maxDot 	= 0f;

        /// <summary>
        /// solidSpanDelta goes to the solid heightfield, while deltaHeight and stepHeight go to the
        /// open heightfield built from it.
        /// </summary>
        [Header("Span neighbours parameters")]
		public float solidSpanDelta	= 0f;
		public float deltaHeight		= 0f;
		public float stepHeight		= 0f;

		/// <summary>
		/// Passed to SetMask before the terrain is sampled.
		/// </summary>
		public Texture2D mask = null;

        /// <summary>
        /// regionMinSize is handed to MergeSmallRegions at stage 9; numBorderTrim is the number of
        /// Trimspans passes at stage 4.
        /// </summary>
        [Header("Regions")]
		public int regionMinSize 	= 0;
		public int numBorderTrim	= 0;

		/// <summary>
		/// Handed to ComputeMandatoriesVertices at stage 15.
		/// </summary>
		public float maxEdgeDistance = 0f;

		/// <summary>
		/// Built at stage 1 and read by stage 2 and by the solid debug views; the open heightfield
		/// is built at stage 2 and refined by every later stage.
		/// </summary>
		private SolidHeighfield _solidHeightfield	= null;
		private OpenHeighfield _openHeighfield 		= null;

		/// <summary>
		/// Both are set by FindTerrain; until it runs, no terrain is sampled and the origin stays
		/// at zero.
		/// </summary>
		private	Terrain _terrain = null;
		private Vector3 _origin = Vector3.zero;

		/// <summary>
		/// Created at stage 1 and stopped in the default case, so it measures the whole build,
		/// including the time between frames.
		/// </summary>
		private Stopwatch _stopWatch = null;

		public SolidHeighfield solidHeightfield
		{
			get { return _solidHeightfield; }
		}

		public OpenHeighfield openHeighfield
		{
			get { return _openHeighfield; }
		}

		/// <summary>
		/// True as soon as stage 2 has run, even while later stages are still pending.
		/// </summary>
		public bool HeighfieldComputed()
		{
			return _openHeighfield != null;
		}
		
		/// <summary>
		/// Needs stage 2 to have run first, because with _openHeighfield still null the call throws
		/// NullReferenceException.
		/// </summary>
		public Graph<Polygon>	ComputeNavMesh()
		{
			return _openHeighfield.GenerateConvexNavMesh();
		}

		/// <summary>
		/// Uses the first Terrain that FindObjectOfType returns; without one, the origin falls back
		/// to this object's own position.
		/// </summary>
		public void FindTerrain()
		{
			_terrain = FindObjectOfType<Terrain>();
			if(_terrain != null)
				_origin = _terrain.gameObject.transform.position;
			else
				_origin = gameObject.transform.position;
		}

		/// <summary>
		/// Does no work itself, since the stages run in the following OnRenderObject calls; calling
		/// it during a build restarts from stage 1.
		/// </summary>
		public void BuildNavMesh()
		{
			computing 	= true;
			step 		= 1;

			message = "Compute solid heightfield.";
		}

        #region Step functions
		/// <summary>
		/// The mask is set before filling so that it is in place when terrain spans are written;
		/// with no terrain the field is only constructed.
		/// </summary>
		private void ComputeSolidHeightfield()
		{
			_solidHeightfield = new SolidHeighfield(width, depth, height, cellSize, cellheight, maxDot, _origin, solidSpanDelta, minWalkableY);
			_solidHeightfield.SetMask(mask);

			if(_terrain != null)
				_solidHeightfield.FillFromTerrain(_terrain);
		}

		/// <summary>
		/// Solid spans are sorted first, then the open heightfield is built from the sorted solid
		/// heightfield.
		/// </summary>
		private void ComputeOpenHeightfield()
		{
			_solidHeightfield.OrderSolidSpan();

			_openHeighfield = new OpenHeighfield(_solidHeightfield, deltaHeight, stepHeight);
		}

		private void ComputeSpanNeighbours()
		{
			_openHeighfield.LinkNeighboursSpans();
		}

		private void ComputeBorders()
		{
			_openHeighfield.BorderDetection();
		}

		private void ComputeDistanceField()
		{
			_openHeighfield.ComputeDistanceField();
		}

		private void OrderSpans()
		{
			_openHeighfield.OrderSpans();
		}

		private void ComputeRegions()
		{
			_openHeighfield.FindRegions();

			_openHeighfield.MixRegionsConnection();
		}

		private void MergeRegions()
		{
			_openHeighfield.MergeSmallRegions(regionMinSize);
		}

		private void SearchOrphansSpans()
		{
			_openHeighfield.FixOrphansSpans();
		}

		/// <summary>
		/// Any exception from ComputeRegionBorder is caught and dropped, so the build still moves
		/// on to the contour stage.
		/// </summary>
		private void ComputeRegionsBorders()
		{
			try
			{
				_openHeighfield.ComputeRegionBorder();
			}
			catch
			{
			}
		}

		private void SearchOnePathSpans()
		{
			_openHeighfield.FixOnePathSpans();
		}

		private void ComputeRegionContour()
		{
			_openHeighfield.ComputeRegionsContours();
		}

		private void ComputeHolesAndIslands()
		{
			_openHeighfield.ComputeHolesAndIslands();
		}

		private void DetectMandatoriesVertices()
		{
			_openHeighfield.ComputeMandatoriesVertices(maxEdgeDistance);
		}

		private void FindConvexSubRegions()
		{
			_openHeighfield.FindSubRegions();
		}

		/// <summary>
		/// With numBorderTrim at 0 or below, the loop runs no passes.
		/// </summary>
		private void ComputeTrimBorders()
		{
			for(int trim = 0; trim < numBorderTrim; trim++)
				_openHeighfield.Trimspans();
		}
        #endregion
        
        /// <summary>
        /// Each switch case runs one stage and then sets message to the next stage's text. The work
        /// is spread over frames, one stage per render call.
        /// </summary>
        public void OnRenderObject()
		{
			if(computing)
			{
				switch(step)
				{
				// The stopwatch starts with the first stage so the timing covers every stage.
				case 1:
					_stopWatch = new Stopwatch();
					_stopWatch.Start();
					ComputeSolidHeightfield();
					message = "Compute open heightfield.";
					break;

				case 2:
					ComputeOpenHeightfield();
					message = "Compute span neighbours.";
					break;

				case 3:
					ComputeSpanNeighbours();
					message = "Trim borders.";
					break;
					
				case 4:
					ComputeTrimBorders();
					message = "Compute borders.";
					break;
					
				case 5:
					ComputeBorders();
					message = "Compute distance field.";
					break;
					
				case 6:
					ComputeDistanceField();
					message = "Order spans.";
					break;
					
				case 7:
					OrderSpans();
					message = "Compute regions.";
					break;
					
				case 8:
					ComputeRegions();
					message = "Merge small regions.";
					break;
				
				case 9:
					MergeRegions();
					message = "Search one path spans.";
					break;
					
				case 10:
					SearchOnePathSpans();
					message = "Fix orphans spans.";
					break;

				case 11:
					SearchOrphansSpans();
					message = "Compute regions' borders.";
					break;
					
				case 12:
					ComputeRegionsBorders();
					message = "Compute regions' contours.";
					break;

				case 13:
					ComputeRegionContour();
					message = "Search holes and island.";
					break;

				case 14:
					ComputeHolesAndIslands();
					message = "Detect mandatories vertices.";
					break;
					
				case 15:
					DetectMandatoriesVertices();
					message = "Find convex subregions.";
					break;

				case 16:
					FindConvexSubRegions();
					message = "Finalizing.";
					break;
					
				// Reached at step 17, once stage 16 is done, or for any step outside 1 to 16, and
				// it ends the build.
				default:
					computing = false;
					_stopWatch.Stop();
					UnityEngine.Debug.Log("NavMesh generation : " + _stopWatch.Elapsed.Seconds + "." + _stopWatch.Elapsed.Milliseconds + "s");
					break;
				}

				// Also runs after the default case, but with computing false no further stage is
				// run.
				step++;
			}
		}

        #region Display functions
		/// <summary>
		/// Each span is drawn as a wire box from floor to ceil, offset by half a cell in x and z;
		/// walkable spans are green and the others red.
		/// </summary>
		private void DisplaySolidHeighfield()
		{

			int matrixWidth = _solidHeightfield.matrix.width;
			int matrixHeight = _solidHeightfield.matrix.height;
			for(int i = 0; i < matrixWidth; i++)
			{
				for(int j = 0; j < matrixHeight; j++)
				{
					foreach(SolidSpan span in _solidHeightfield.matrix[i, j].spans)
					{
						Gizmos.color = span.walkable ? Color.green : Color.red;
						Gizmos.DrawWireCube(new Vector3(span.xposition + cellSize/2.0f, 
                            ((span.ceil + span.floor) / 2.0f), span.zposition + cellSize/2.0f), new Vector3(cellSize, span.ceil - span.floor, cellSize));
					}
				}
			}
		}

		private void DisplaySpanNormals()
		{

			int matrixWidth = _solidHeightfield.matrix.width;
			int matrixHeight = _solidHeightfield.matrix.height;
			for(int i = 0; i < matrixWidth; i++)
			{
				for(int j = 0; j < matrixHeight; j++)
				{
					foreach(SolidSpan span in _solidHeightfield.matrix[i, j].spans)
					{
						// With maxDot 0.5, a normalDot of 0.75 gives green times (0.25 / 0.5) =
						// 0.5, a normalDot of 0.25 gives red times 0.5, and any value of 0 or less
						// gives full red.
						float normalDot = span.normalDot;

						Color color = Color.white;
						if(normalDot > maxDot)
						{
							color = Color.green * ((normalDot - maxDot) / (1.0f - maxDot));
						}
						else
						{
							if(normalDot <= 0.0f)
							{
								color = Color.red;
							}
							else
							{
								color = Color.red * ((maxDot - normalDot) / maxDot);
							}
						}
						// Multiplying a Color by a float also scales its alpha, so alpha is set
						// back to 1 to keep the gizmo visible.
						color.a = 1.0f;

						Gizmos.color = color;
						
						Gizmos.DrawWireCube(new Vector3(span.xposition + cellSize/2.0f, 
							span.ceil, span.zposition + cellSize/2.0f), new Vector3(cellSize, cellheight, cellSize));
					}
				}
			}
		}

		private void DisplayOpenHeighfield()
		{

			int matrixWidth = _openHeighfield.matrix.width;
			int matrixHeight = _openHeighfield.matrix.height;
			for(int i = 0; i < matrixWidth; i++)
			{
				for(int j = 0; j < matrixHeight; j++)
				{
					foreach(OpenSpan span in _openHeighfield.matrix[i, j].spans)
					{					
						Gizmos.color = span.walkable ? Color.yellow : Color.blue;
						Gizmos.DrawWireCube(new Vector3(span.originalPosition.x + cellSize/2.0f, ((span.ceil + span.floor) / 2.0f), span.originalPosition.z + cellSize/2.0f), new Vector3(cellSize, span.ceil - span.floor, cellSize));
					}
				}
			}
		}

		private void DisplayNeighboursField()
		{
			int matrixWidth = _openHeighfield.matrix.width;
			int matrixHeight = _openHeighfield.matrix.height;
			for(int i = 0; i < matrixWidth; i++)
			{
				for(int j = 0; j < matrixHeight; j++)
				{
					foreach(OpenSpan span in _openHeighfield.matrix[i, j].spans)
					{
						// Counts of 0 to 4 each pick a colour; any other count keeps the colour
						// left by the previous span.
						switch(span.numNeighbours)
						{
						case 0:
							Gizmos.color = Color.black;
							break;
						case 1:
							Gizmos.color = Color.gray;
							break;
						case 2:
							Gizmos.color = Color.blue;
							break;
						case 3:
							Gizmos.color = Color.cyan;
							break;
						case 4:
							Gizmos.color = Color.white;
							break;
						}
						Gizmos.DrawWireCube(new Vector3(span.originalPosition.x + cellSize/2.0f, span.floor, span.originalPosition.z + cellSize/2.0f), new Vector3(cellSize, cellheight, cellSize));
					}
				}
			}
		}

		private void DisplayBorders()
		{
			int matrixWidth = _openHeighfield.matrix.width;
			int matrixHeight = _openHeighfield.matrix.height;
			for(int i = 0; i < matrixWidth; i++)
			{
				for(int j = 0; j < matrixHeight; j++)
				{
					foreach(OpenSpan span in _openHeighfield.matrix[i, j].spans)
					{
						// Only walkable spans are drawn: black where borderDistance is 0, white
						// otherwise.
						if(!span.walkable)
							continue;

						if(span.borderDistance > 0)
							Gizmos.color = Color.white;
						else
							Gizmos.color = Color.black;

						Gizmos.DrawWireCube(new Vector3(span.originalPosition.x + cellSize/2.0f, span.floor, span.originalPosition.z + cellSize/2.0f), new Vector3(cellSize, cellheight, cellSize));
					}
				}
			}
		}

		private void DisplayDistanceField()
		{
			int matrixWidth = _openHeighfield.matrix.width;
			int matrixHeight = _openHeighfield.matrix.height;

			// Each span's grey level is borderDistance / maxBorderDist, so a span at 3 with a
			// maximum of 6 is drawn at 0.5 grey, and spans at 0 are black.
			float dist = _openHeighfield.maxBorderDist;
			for(int i = 0; i < matrixWidth; i++)
			{
				for(int j = 0; j < matrixHeight; j++)
				{
					foreach(OpenSpan span in _openHeighfield.matrix[i, j].spans)
					{
						
						if(span.borderDistance == 0)
							Gizmos.color = Color.black;
						else
							Gizmos.color = new Color(span.borderDistance / dist, span.borderDistance / dist, span.borderDistance / dist, 1.0f);

						Gizmos.DrawCube(new Vector3(span.originalPosition.x + cellSize/2.0f, ((span.ceil + span.floor) / 2.0f), span.originalPosition.z + cellSize/2.0f), new Vector3(cellSize, cellheight, cellSize));
					}
				}
			}
		}

		private void DisplayRegions()
		{
			List<Region> regions = _openHeighfield.GetRegions();
			
			for(int i = 0; i < regions.Count; i++)
			{
				foreach(OpenSpan s in regions[i].spans)
				{
					Gizmos.color = regions[i].color;
					
					Gizmos.DrawWireCube(new Vector3(s.originalPosition.x + cellSize / 2.0f, s.floor, s.originalPosition.z  + cellSize/2.0f), new Vector3(cellSize, cellheight, cellSize));
				}
			}
		}

		private void DisplayRegionsConnections()
		{
			// First draws lines from each polygon's centre to the midpoint of the shared edge,
			// then shades each region by its share of the largest connection count.
			int maxCon = 0;
			List<Region> regions = _openHeighfield.GetRegions();
			foreach(Region r in regions)
				maxCon = Mathf.Max(maxCon, r.connectedRegions.Count);

			if(_openHeighfield.regionIdToGraphNode != null)
			{
				foreach(GraphNode<Polygon> p in _openHeighfield.regionIdToGraphNode.Values)
				{
					foreach(GraphEdge<Polygon> c in p.Edges)
					{
						PolygonEdgeConnection inputCon = c.content as PolygonEdgeConnection;
						// The edge's own inputArcId indexes this polygon's points, and its
						// mirror's inputArcId indexes the end polygon's points.
						Vector3 inputPt = p.content.points[inputCon.inputArcId];
						Vector3 outputPt = c.endNode.content.points[(inputCon.mirror as PolygonEdgeConnection).inputArcId];
						Gizmos.color = Color.blue;
						Gizmos.DrawLine(p.content.center, (inputPt + outputPt) / 2.0f);
						Gizmos.DrawLine(c.endNode.content.center, (inputPt + outputPt) / 2.0f);

					}
				}
			}
			// Returning here when no region has connections avoids dividing by zero; with a
			// maximum of 4, a region with 2 connections is drawn at 0.5 grey.
			if(maxCon == 0)
				return;
			for(int i = 0; i < regions.Count; i++)
			{
				Region r = regions[i];
				float c = (float)r.connectedRegions.Count / (float)maxCon;
				Gizmos.color = new Color(c, c, c, 1.0f);
				foreach(OpenSpan s in regions[i].spans)
				{
					Gizmos.DrawWireCube(new Vector3(s.originalPosition.x + cellSize / 2.0f, s.floor, s.originalPosition.z  + cellSize/2.0f), new Vector3(cellSize, cellheight, cellSize));
				}
			}
		}

		private void DisplayRegionsBorders()
		{
			List<Region> regions = _openHeighfield.GetRegions();

			for(int regionIdx = 0; regionIdx < regions.Count; regionIdx++)
			{	
				if(regions[regionIdx] != null && regions[regionIdx].borders != null)
				{
					foreach(OpenSpan s in regions[regionIdx].borders)
					{
						if(s != null)
						{
							Gizmos.color = regions[regionIdx].color;
							Gizmos.DrawCube(new Vector3(s.originalPosition.x + cellSize / 2.0f, s.floor, s.originalPosition.z  + cellSize/2.0f), new Vector3(cellSize, cellheight, cellSize));
						}
					}
				}
			}
		}
		
		private void DisplayRegionsContours()
		{
			List<Region> regions = _openHeighfield.GetRegions();
			
			for(int regionIdx = 0; regionIdx < regions.Count; regionIdx++)
			{	
				if(regions[regionIdx] != null && regions[regionIdx].contours != null)
				{
					Region region = regions[regionIdx];

					Gizmos.color = region.color;
					foreach(List<OpenSpan> contour in region.contours)
					{
						if(contour == null)
							continue;

						// The index (i + 1) % Count links the last span back to the first, closing
						// each contour.
						for(int i = 0; i < contour.Count; i++)
						{
							if(contour[i] != null)
								Gizmos.DrawLine(contour[i].originalPosition, contour[(i + 1) % contour.Count].originalPosition);
						}
					}
				}
			}
		}

		private void DisplayMandatoryVertices()
		{
			List<Region> regions = _openHeighfield.GetRegions();
			
			for(int regionIdx = 0; regionIdx < regions.Count; regionIdx++)
			{	
				if(regions[regionIdx] != null && regions[regionIdx].mandatoryVertices != null)
				{
					Region region = regions[regionIdx];

					Gizmos.color = region.color;
					foreach(List<OpenSpan> contour in region.mandatoryVertices)
					{
						foreach(OpenSpan s in contour)
						{
							if(s != null)
								Gizmos.DrawCube(new Vector3(s.originalPosition.x + cellSize / 2.0f, s.floor, s.originalPosition.z  + cellSize/2.0f), new Vector3(cellSize / 2.0f, cellheight / 2.0f, cellSize / 2.0f));
						}
					}
				}
			}
		}

		private void DisplaySimplifiedRegions()
		{
			List<Region> regions = _openHeighfield.GetRegions(false);
			
			for(int regionIdx = 0; regionIdx < regions.Count; regionIdx++)
			{	
				if(regions[regionIdx] != null && regions[regionIdx].mandatoryVertices != null)
				{
					Region region = regions[regionIdx];

					Gizmos.color = region.color;
					foreach(List<OpenSpan> contour in region.mandatoryVertices)
					{
						for(int i = 0; i < contour.Count; i++)
						{
							if(contour[i] != null)
								Gizmos.DrawLine(contour[i].originalPosition, contour[(i + 1) % contour.Count].originalPosition);
						}
					}
				}
			}
		}

		private void DisplayConvexSubRegions()
		{
			List<Region> regions = _openHeighfield.GetRegions(false);
			for(int regionIdx = 0; regionIdx < regions.Count; regionIdx++)
			{	
				if(regions[regionIdx] != null)
				{
					Region region = regions[regionIdx];
					Gizmos.color = region.color;
					Graph<Polygon> graph = region.subRegionGraph;
					// A breadth-first walk from the graph's first node, so only polygons reachable
					// from it are drawn. Nodes are marked explored only when dequeued, so a node
					// reached twice before that is drawn twice.
					HashSet<int> nodeExplored = new HashSet<int>();

					Queue<GraphNode<Polygon>> nodesToExplore = new Queue<GraphNode<Polygon>>();
					// Empty graphs are skipped because there is no first node to start from.
					if(region.subRegionGraph.Nodes.Count == 0)
						continue;
					nodesToExplore.Enqueue(graph.First());

					while(nodesToExplore.Count > 0)
					{
						GraphNode<Polygon> n = nodesToExplore.Dequeue();
						nodeExplored.Add(n.id);
						foreach(GraphEdge<Polygon> e in n.Edges)
						{
							if(!nodeExplored.Contains(e.endNode.id))
								nodesToExplore.Enqueue(e.endNode);
						}
						
						for(int j = 0; j < n.content.points.Count; j++)
							Gizmos.DrawLine(n.content.points[j], n.content.points[(j + 1) % n.content.points.Count]);
					}
				}
			}
		}

		/// <summary>
		/// Draws nothing during a build, and each view also requires the heightfield it reads to
		/// exist.
		/// </summary>
		public void OnDrawGizmos()
		{
			if(computing)
				return;

			if(displayDimension)
				DisplayDimension();

			if(displaySolidHeightField && _solidHeightfield != null)
				DisplaySolidHeighfield();

			if(displaySpanNormals && _solidHeightfield != null)
				DisplaySpanNormals();

			if(displayOpenHeightField && _openHeighfield != null)
				DisplayOpenHeighfield();

			if(displayNeighboursField && _openHeighfield != null)
				DisplayNeighboursField();

			if(displayBorders && _openHeighfield != null)
				DisplayBorders();

			if(displayDistanceField && _openHeighfield != null)
				DisplayDistanceField();

			if(displayRegions && _openHeighfield != null)
				DisplayRegions();

			if(displayRegionsBorder && _openHeighfield != null)
				DisplayRegionsBorders();

			if(displayRegionsContour && _openHeighfield != null)
				DisplayRegionsContours();

			if(displayRegionsConnection && _openHeighfield != null)
				DisplayRegionsConnections();

			if(displayMandatoriesVertices && _openHeighfield != null)
				DisplayMandatoryVertices();

			if(displaySimplifiedRegions && _openHeighfield != null)
				DisplaySimplifiedRegions();

			if(displayConvexSubRegions && _openHeighfield != null)
				DisplayConvexSubRegions();
		}

		/// <summary>
		/// The box starts at the transform position, is raised to minWalkableY when that is higher,
		/// and is centred by half of each dimension.
		/// </summary>
		private void DisplayDimension()
		{
			Gizmos.color = Color.black;
			Gizmos.DrawWireCube(new Vector3(this.transform.position.x + width/2.0f, Mathf.Max(this.transform.position.y, minWalkableY) + height/2.0f, this.transform.position.z + depth/2.0f), new Vector3(width, height, depth));
		}
        #endregion
    }
}
