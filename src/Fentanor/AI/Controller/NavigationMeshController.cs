/*
 * Builds a navigation mesh from the NavigationAreaController children and stores it under graphKey
 * in the environment matching this object's layer. If that environment does not exist yet at
 * Awake, the build waits for the manager's environmentAdded signal and unbinds itself after the
 * first match. ComputeNavmesh makes one graph node per area polygon, then binds nodes along each
 * area's connections, carrying the arc ids on the edge.
 */
using UnityEngine;
using System.Collections.Generic;
using Fentanor.Collection;
using Fentanor.Type.Shape;



using Fentanor.AI.Navmesh;
using Fentanor.Parser;
using Fentanor.Collections.Graph;
using Fentanor.AI.Core.Msa;
using Environment = Fentanor.AI.Core.Msa.Environment;

namespace Fentanor.AI.Controller
{
	[AddComponentMenu("Fentanor/Pathfinding/NavigationMeshController")]
	public class NavigationMeshController : MonoBehaviour
	{
			
		[HideInInspector]
		public string graphKey = "";
		
		public float visualDistance = 100f;
		
		public enum NavmeshDistanceMethodEnum
		{
			CENTER_PROJECTION = 0,
			CENTER_TO_CENTER 
		};
		public NavmeshDistanceMethodEnum method = NavmeshDistanceMethodEnum.CENTER_TO_CENTER;

        public bool cleanChildren = false;


		public float deltaHeight = 0f;

        public LayerMask layer;

		private Environment _environment = null;

		public void Awake()
		{
			_environment = EnvironmentManager.instance.GetEnvironment (gameObject.layer);

			// When the environment already exists, the handler is called directly with its layer
			// so both paths run the same build.
			if (_environment == null)
					EnvironmentManager.instance.environmentAdded.Bind (EnvironmentAddedHandler);
			else 
				EnvironmentAddedHandler (_environment.layer);
		}

		public void EnvironmentAddedHandler( int layerId )
		{


			if(layerId == gameObject.layer)
			{
				// On the direct call from Awake the environment is already set, so nothing is
				// unbound here.
				if(_environment == null)
				{
					_environment = EnvironmentManager.instance.GetEnvironment (layerId);
					EnvironmentManager.instance.environmentAdded.Unbind (EnvironmentAddedHandler);
				}

				List<NavigationAreaController> navigationAreaControllers = new List<NavigationAreaController>( gameObject.GetComponentsInChildren<NavigationAreaController>());
				
				NavigationMesh  navigationMesh = new NavigationMesh( graphKey, ComputeNavmesh(navigationAreaControllers) );
				navigationMesh.CacheInformation();
				
				
				// Assigning by key replaces any navigation mesh previously stored under the same
				// graphKey.
				_environment.navigationManager[ graphKey ] = navigationMesh;


			
				// The areas are destroyed only after the mesh is built, since ComputeNavmesh reads
				// their polygons and connections.
				if(cleanChildren)
				{
					for (int i = 0, count = navigationAreaControllers.Count; i < count; ++i)
						Destroy(navigationAreaControllers[i].gameObject);
				}

			
				navigationAreaControllers.Clear();
			}
		}

       

        public Graph<Polygon> ComputeNavmesh(List<NavigationAreaController> areas)
        {
            Graph<Polygon> graph = new Graph<Polygon>();

            // Maps polygon id to graph node id because connections refer to area controllers, not
            // nodes; the second loop needs every node from the first.
            Dictionary<int, int> nodeAreaLink = new Dictionary<int, int>();

            int u = 0;
			int icount = areas.Count;


            graph.SetContainsFunction( NavmeshUtils.NearPolygon );

            for (; u < icount; ++u)
            {
                var gn = new GraphNode<Polygon>(areas[u].polygon);

				// Only a true flag is stored; areas without it leave the key absent.
				if( areas[u].forceBorder)
					gn.DataContainer.Set("forceBorder", true);
                graph.AddNode(gn);
                nodeAreaLink[areas[u].polygon.id] = gn.id;
               

            }

           

            for (u = 0; u < areas.Count; ++u)
            {
                NavigationAreaController controller = areas[u];

                GraphNode<Polygon> gn = graph.GetNodeById(nodeAreaLink[controller.polygon.id]);
                GraphNode<Polygon> other = null;

                foreach( var connection in areas[u].connections)
                {
                    other = graph.GetNodeById(nodeAreaLink[connection.connectedArea.polygon.id]);

                    // Each record in this area's list becomes one edge of weight 1; the
                    // neighbour's matching record is bound when the loop reaches that area.
                    graph.BindNodes(gn, other, 1f, new PolygonEdgeConnection(connection.arcIdInput, connection.arcIdOutput));
                }
            }


            return graph;
        }
	}
}
