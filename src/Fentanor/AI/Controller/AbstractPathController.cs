/*
 * Turns the WaypointController children of a game object into a Graph<Vector3> of their positions.
 * BuildGraph walks the children twice. The first pass makes one node per waypoint, copies the
 * waypoint's size, smoothing, lock flag and blackboard entries into the node's DataContainer, and
 * picks the start node. The second pass binds nodes along each waypoint's connexions, which needs
 * every node from the first pass to exist. Subclasses choose whether the graph is oriented and
 * when to build it.
 */
using UnityEngine;
using System.Collections.Generic;
using Fentanor.Collection;

using System.Reflection;
using Fentanor.AI.Core.Msa.Module;

namespace Fentanor.AI.Controller
{
	public abstract class AbstractPathController : MonoBehaviour
	{
		/// <summary>
		/// Created on the first BuildGraph and cleared, not replaced, on later builds, so anyone
		/// holding this reference sees the rebuilt content.
		/// </summary>
		protected Graph<Vector3> _graph = null;
		public Graph<Vector3> graph { get { return _graph; } }
		

		/// <summary>
		/// Read only when the graph is first created; later rebuilds keep the orientation chosen
		/// then.
		/// </summary>
		public abstract bool GetOrientedPropery();
		
		
		protected void CleanChildren ()
		{
			var waypoints  = GetComponentsInChildren<WaypointController> ();
			if (waypoints == null)
				return;
			
			foreach(var wc in waypoints)
			{
				// GetComponentsInChildren also returns a component on this object itself, so this
				// check keeps the controller's own game object alive.
				if( wc.gameObject != gameObject )
					Destroy( wc.gameObject );
			}
		}
		
		
		public virtual void BuildGraph ()
		{
			
			
			if (_graph == null)
				_graph = new Graph<Vector3>( GetOrientedPropery() );
			else
				_graph.Clear ();

			// Maps each waypoint component to its node so the second pass can find the nodes at
			// both ends of a connexion.
			Dictionary<WaypointController, GraphNode<Vector3>> nodes = new Dictionary<WaypointController, GraphNode<Vector3>> ();

			// Reflection is used because each blackboard entry's type is known only at runtime;
			// MakeGenericMethod below closes DataContainer.Set over that type.
			var methodtoInvoke= typeof(Fentanor.Collection.DataContainer).GetMethod("Set");

			var blackboardRawDataType = typeof(Fentanor.AI.Core.Msa.Module.BlackboardRawData);

			var waypointList = GetComponentsInChildren<WaypointController>();
			for(int i=0, icount = waypointList.Length; i<icount; ++i)
			{
				var w = waypointList[i];
				
				if (w.tagName == string.Empty || w.tagName == "")
					nodes [w] = new GraphNode<Vector3> (w.gameObject.transform.position);
				else
					nodes [w] = new GraphNode<Vector3> (w.gameObject.transform.position, w.tagName);

			

				if(w.overrideSize)
					nodes[w].DataContainer.Set("navZoneSize", w.navZoneSize);

				nodes[w].DataContainer.Set( "breakSmoothness", w.breakSmoothness);

				nodes[w].locked = w.locked;

				_graph.AddNode(nodes[w]);

				var dataContainer = w.dataContainer; 

				if(dataContainer.rawList.Count > 0)
				{
					foreach(var dataRaw in dataContainer.rawList)
					{
						var typeId = dataRaw.typeId;
						var type = BlackboardRawData.types[typeId];

						// Type ids up to basicType read a field on BlackboardRawData named after
						// the type plus "Value"; higher ids index customData from zero, so id
						// basicType+1 reads customData[0].
						if(typeId <= BlackboardRawData.basicType)
						{

							methodtoInvoke.MakeGenericMethod( new System.Type[] {type} )
								.Invoke( nodes[w].DataContainer, 
								        new object[] {
								dataRaw.key,
								blackboardRawDataType.GetField( type.Name + "Value" ).GetValue( dataRaw )
							});
						}
						else
						{	

							methodtoInvoke.MakeGenericMethod( new System.Type[] {type} )
								.Invoke( nodes[w].DataContainer, 
								        new object[] {
								dataRaw.key, dataRaw.customData[ typeId - BlackboardRawData.basicType-1] });
						}
					}
				}

				// If several waypoints are flagged, the last one visited becomes the start node.
				if (w.startNode)
					_graph.StartNode = nodes [w];
			}

			waypointList = GetComponentsInChildren<WaypointController>();
			for(int i=0, icount = waypointList.Length; i<icount; ++i)
			{
				var w = waypointList[i];

				foreach (Waypoint c in w.connexions)
				{
					if (c.waypointController != null)
					{

						_graph.BindNodes(nodes [w], nodes [c.waypointController], c.weight);
					}
				}
			}


            // Both delegates return plain Euclidean distances, one between a node and a position,
            // the other between two nodes.
            _graph.SetContainsFunction( NearWaypoint );
            _graph.SetDistanceFunction( Distance );
		}

        public static float NearWaypoint( GraphNode<Vector3> node, Vector3 position)
        {
            return Vector3.Distance(position, node.content);
        }


        public static float Distance(GraphNode<Vector3> node1, GraphNode<Vector3> node2)
        {
            return Vector3.Distance(node1.content, node2.content);
        }
	}
}
