/*
 * Builds a waypoint graph for an environment and can also generate a square grid of waypoints. On
 * Awake it builds the graph from child waypoints and hands it to the environment's path manager,
 * waiting for environmentAdded if that environment does not exist yet. GeneratePathGraph replaces
 * the children with a size by size grid spaced by scale, drops cells outside the z boundaries or
 * inside an obstacle's bounding sphere, then links each remaining waypoint to some of its
 * neighbours.
 */
using UnityEngine;
using System.Collections.Generic;
using Fentanor.Collection;

using System.Linq;
using Fentanor.AI.Controller;
using Fentanor.AI.Core.Msa;
using Environment = Fentanor.AI.Core.Msa.Environment;

namespace Fentanor.AI.Controller
{
	[AddComponentMenu("Fentanor/Pathfinding/PathNavigationController")]
	public class PathNavigationController : AbstractPathController
	{
		
		public GameObject obstaclesRoot = null;
		
		public int size = 10;
		
		public float scale = 1f;

        public float topBoundary = 0f;

        public float bottomBoundary = 0f;

        public bool cleanChildren = false;

		private Environment _environment = null;

		/// <summary>
		/// The waypoint graph built by this controller is created unoriented.
		/// </summary>
		public override bool GetOrientedPropery ()
		{
			return false;
		}

		public void Awake()
		{
			_environment = EnvironmentManager.instance.GetEnvironment (gameObject.layer);

			// The graph is built before the environment check, so the handler can hand over an
			// already built graph later.
			BuildGraph();

			if (_environment == null)
				EnvironmentManager.instance.environmentAdded.Bind (EnvironmentAddedHandler);
			else
				_environment.pathManager.navMesh = _graph;

			// Children are removed only after BuildGraph has read them.
			if (cleanChildren)
				CleanChildren ();
		}

		private void EnvironmentAddedHandler(int layerId)
		{

			if(layerId == gameObject.layer)
			{
				_environment = EnvironmentManager.instance.GetEnvironment (gameObject.layer);
				_environment.pathManager.navMesh = _graph;
				EnvironmentManager.instance.environmentAdded.Unbind (EnvironmentAddedHandler);
			}
		}
		 
		public void RemovePathGraph ()
		{
			Transform[] childs = GetComponentsInChildren<Transform>();
			
			
			// The array includes this object's own transform, which is skipped so only descendants
			// are destroyed.
			for( int i = childs.Length-1 ; i >= 0 ; --i )
			{
				if( childs[i] == transform )
					continue;
				
				DestroyImmediate( childs[i].gameObject );
			}
		}

        void OnDestroy()
        {



			// Unbinds only while still bound, since the handler unbinds itself after its first
			// match.
			if (EnvironmentManager.instance.environmentAdded.HasCallback (EnvironmentAddedHandler))
				EnvironmentManager.instance.environmentAdded.Unbind (EnvironmentAddedHandler);

        }

		
		public void GeneratePathGraph ()
		{
			RemovePathGraph();

			var generated = new List<List<GameObject>> ();


            for (int i = 0; i < size; ++i)
			{

				generated.Add (new List<GameObject>());

                for (int j = 0; j < size; ++j)
				{
					GameObject go = new GameObject ();



                    go.name = "Waypoint_" + i.ToString() + "_" + j.ToString();
					go.transform.parent = transform;

					// Indices are centred by integer division: with size 10 and scale 2, i runs 0
					// to 9 and x runs from -10 to 8.
					go.transform.position = new Vector3( (i-size/2) * scale, 0, (j-size/2) * scale);


                    // A zero boundary leaves that side unlimited; removed cells keep a null entry
                    // so generated[i][j] stays aligned with the grid.
                    if ((topBoundary != 0f && go.transform.position.z > topBoundary) || (bottomBoundary != 0f && go.transform.position.z < bottomBoundary))
                        {
                             generated[i].Add(null);
							DestroyImmediate(go);
                            continue;
                        }



			

					generated[i].Add(go);
					go.AddComponent<WaypointController>();
				}

			}



			AgentController[] obstacles =  obstaclesRoot != null ? obstaclesRoot.GetComponentsInChildren<AgentController>() : new AgentController[0];


			
			for(int i=0, count = obstacles.Length; i<count; ++i)
			{
				Transform tr = obstacles[i].gameObject.transform;
				
				// Obstacles outside the square of half width size*scale/2 are ignored.
				if(tr.position.x > - size*scale/2 && tr.position.x < size*scale/2
				   && tr.position.z > - size*scale/2 && tr.position.z < size*scale/2)
				{
					
					// Converts a world position back to a cell index, the inverse of the placement
					// above: with scale 2 and size 10, x 3.1 gives round(1.55) = 2, plus 5, so
					// cell 7.
					int xP = Mathf.RoundToInt( tr.position.x/scale )+size/2;
					int yP = Mathf.RoundToInt( tr.position.z/scale )+size/2;
					
		
					
					// The radius is truncated to a whole count of cells for the search window,
					// which is clamped to the grid below; the exact distance test then decides
					// removal.
					int extend = (int)(obstacles[i].body.boundingSphereRadius);

					int xMin = Mathf.Max(xP-extend,0);
		
					int yMin = Mathf.Max(yP-extend,0);
					
					int xMax = Mathf.Min(xP+extend,size-1);
		
					int yMax = Mathf.Min(yP+extend,size-1);
					
					for(int u=xMin; u<=xMax; ++u)
					{
						for(int t=yMin; t<=yMax; ++t)
						{
							
							// Cells already removed by a boundary or an earlier obstacle are null
							// and skipped.
							if(generated[u][t] != null && Vector3.Distance(generated[u][t].transform.position, tr.position) <= obstacles[i].body.boundingSphereRadius)
							{
								DestroyImmediate( generated[u][t] );
								generated[u][t] = null;
							}
						}			
					}
				}
			  
			}



		
			for(int i=0; i< size; ++i)
			{
				for(int j=0; j< size; ++j)
				{
					
					GameObject go = generated[i][j];

                    if (go == null)
                        continue;
					
					WaypointController controller =  go.GetComponent<WaypointController>();
					
					
					
					// Each waypoint adds weight 1 connexions to four of its eight neighbours:
					// (i-1,j), (i,j-1), (i-1,j-1) and (i+1,j-1); every other neighbour adds the
					// pair from its own side, so each neighbouring pair gets one connexion.
					if(i > 0)
					{
						if(generated[i-1][j] != null)
						{
							Waypoint waypoint = new Waypoint();
							waypoint.waypointController = generated[i-1][j].GetComponent<WaypointController>();
							waypoint.weight = 1f;
							controller.AddConnexion( waypoint , false );
						}
					}

					if(j > 0)
					{
						if(generated[i][j-1] != null)
						{
							Waypoint waypoint = new Waypoint();
							waypoint.waypointController = generated[i][j-1].GetComponent<WaypointController>();
							waypoint.weight = 1f;
							controller.AddConnexion( waypoint , false );
						}
					}

					if(i>0 && j> 0)
					{
						if(generated[i-1][j-1] != null)
						{
							Waypoint waypoint = new Waypoint();
							waypoint.waypointController = generated[i-1][j-1].GetComponent<WaypointController>();
							waypoint.weight = 1f;
							
							controller.AddConnexion( waypoint , false );
						}
					}


					// i <= size-2 keeps i+1 inside the grid.
					if(i <=  size-2 && j>0)
					{
						if(generated[i+1][j-1] != null)
						{
							Waypoint waypoint = new Waypoint();
							waypoint.waypointController = generated[i+1][j-1].GetComponent<WaypointController>();
							waypoint.weight = 1f;
							controller.AddConnexion( waypoint , false );
						}
					}
					
				}
			}
			
		}
		
	
				
	}
}
