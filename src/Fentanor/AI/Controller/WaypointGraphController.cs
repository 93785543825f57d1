/*
 * Registers a waypoint graph, built on first access through WaypointsGraph, with the path manager
 * of the environment matching the GameObject's layer, and can draw that graph at runtime with a
 * LineRenderer. Awake either registers at once or waits for environmentAdded to report that layer;
 * Start then requires an environment, and OnDestroy unbinds whichever handlers are still attached.
 */
using UnityEngine;
using System.Collections.Generic;

using Fentanor.Collection;
using Fentanor.AI.Core.Msa;


namespace Fentanor.AI.Controller
{
	[AddComponentMenu("Fentanor/Waypoints/WaypointGraphController")]
	public class WaypointGraphController : AbstractPathController {
		/// <summary>
		/// Shared by all instances, so graphs without a key get waypointGraph_0, waypointGraph_1
		/// and so on in Awake order.
		/// </summary>
		private static int _id = 0;

		public bool cleanChildren = false;
		[HideInInspector] public bool oriented = true;

		public string graphKey = "";

		public bool displayOnGame = false;
		public bool displayDistance = true;
		public bool displayDirection = true;

		private Environment _environment = null;

		public Graph<Vector3> WaypointsGraph {
			get {
				// Builds on first read; later reads return the same graph.
				if(_graph == null)
					BuildGraph();

				return _graph;
			}
		}

		public override bool GetOrientedPropery ()
		{
			return oriented;
		}


		#region Unity Function

		public virtual void Awake() {
			_environment = EnvironmentManager.instance.GetEnvironment (gameObject.layer);

			if(graphKey == "") {
				graphKey = "waypointGraph_" + _id;
				_id++;
			}

			if(_environment == null)
				EnvironmentManager.instance.environmentAdded.Bind(EnvironmentAddedHandler);
			else
				_environment.pathManager.AddWaypointsGraph(graphKey, WaypointsGraph);

			if(displayOnGame)
				gameObject.AddComponent<LineRenderer>();

			if(cleanChildren)
				CleanChildren();
		}

		public virtual void Start() {
			// The deferred registration only helps if the environment is added between Awake and
			// Start; otherwise this throws. A non-null environment also means WaypointsGraph was
			// read, so _graph is set below.
			if(_environment == null)
				throw new System.Exception("No environment available for this waypoint graph.");

			if(displayOnGame) {
				_graph.changed.Bind(GraphChangedHandler);
				DrawDebug();
			}
		}

		void EnvironmentAddedHandler (int layerId)
		{
			// Ignores environments on other layers and unbinds after the first match so the graph
			// is registered only once.
			if(layerId == gameObject.layer) {
				_environment = EnvironmentManager.instance.GetEnvironment (gameObject.layer);
				_environment.pathManager.AddWaypointsGraph(graphKey, WaypointsGraph);
				EnvironmentManager.instance.environmentAdded.Unbind(EnvironmentAddedHandler);
			}
		}

		void OnDestroy() {
			if(_graph != null && _graph.changed.HasCallback(GraphChangedHandler))
				_graph.changed.Unbind(GraphChangedHandler);

			if(EnvironmentManager.instance.environmentAdded.HasCallback(EnvironmentAddedHandler))
				EnvironmentManager.instance.environmentAdded.Unbind(EnvironmentAddedHandler);
		}

		#endregion

		#region API

		public void DrawDebug() {
			LineRenderer lineRenderer = gameObject.GetComponent<LineRenderer>();
			lineRenderer.SetVertexCount(0);
			int count = 0;

			Queue<GraphNode<Vector3>> queue = new Queue<GraphNode<Vector3>>();
			HashSet<int> treatedNodesId = new HashSet<int>();

			// Breadth-first walk from the start node, appending each node's shape to one
			// continuous polyline; count holds the positions written so far.
			queue.Enqueue(_graph.StartNode);

			while(queue.Count > 0) {
				GraphNode<Vector3> current = queue.Dequeue();
				treatedNodesId.Add(current.id);

				List<Vector3> vertices = new List<Vector3>();
				float angleRad = 2.0f * Mathf.PI;
				for (float i = 0; i < angleRad; i += 0.1f)
				{
					float x, y;
					x = (0.2f) * Mathf.Cos(i);
					y = (0.2f) * Mathf.Sin(i);
					vertices.Add(current.content + new Vector3(x, 0, y));
				}

				lineRenderer.material = new Material(Shader.Find ("Diffuse"));
				lineRenderer.material.SetColor ("_Color", new Color(0.2f, 0.2f, 0.7f, 0.7f));
				lineRenderer.SetWidth (0.1f, 0.1f);
				// Each node adds a ring of about 63 points, one closing point back to the first,
				// and two points per edge: a node with 3 edges grows the line by 70 positions.
				lineRenderer.SetVertexCount(vertices.Count+1 + current.Edges.Count*2 + count);

				int count2 = vertices.Count;
				for(int i = 0; i < count2; i++) {
					lineRenderer.SetPosition(i + count, vertices[i]);
				}
					
				lineRenderer.SetPosition(vertices.Count + count, vertices[0]);

				int iAcumul = vertices.Count + count;
				count = count + vertices.Count + 1 + current.Edges.Count*2;

				int count3 = current.Edges.Count;
				for(int i = 0; i < count3; i++) {
					GraphEdge<Vector3> edge = current.Edges[i];

					lineRenderer.material = new Material(Shader.Find ("Diffuse"));
					lineRenderer.material.SetColor ("_Color", new Color(0, 1, edge.weight/25f, 1f));

					// Node and neighbour positions alternate after the ring, so the line runs out
					// to each neighbour and back to the node.
					lineRenderer.SetPosition(iAcumul + 1, current.content);
					lineRenderer.SetPosition(iAcumul + 2, edge.endNode.content);
					iAcumul = iAcumul + 2;
					if(!treatedNodesId.Contains(edge.endNode.id))
						queue.Enqueue(edge.endNode);

				}
			}
		}

		#endregion

		void GraphChangedHandler (int graphId)
		{
			// graphId is ignored; any change redraws the whole graph.
			if(displayOnGame)
				DrawDebug();
		}
	}
}
