/*
 * Describes one walkable area as a list of points, turned into a Polygon on demand, plus the links
 * to neighbouring areas. Each link is kept on both sides: connections holds AreaConnection records
 * with arc ids, connectedAreas holds the neighbours, and RemoveConnection edits both areas
 * together so the two sides stay in step.
 */
using UnityEngine;
using System.Collections.Generic;
using Fentanor.Type.Shape;
using Fentanor.AI.Navmesh;

namespace Fentanor.AI.Controller
{
	[System.Serializable]
	public class AreaConnection
	{
		public AreaConnection ()
		{
			connectedArea = null;
			arcIdInput = 0;
			arcIdOutput = 0;
		}
		
		public NavigationAreaController connectedArea = null;
		
		/// <summary>
		/// These two arc ids are passed on as a PolygonEdgeConnection when NavigationMeshController
		/// binds the graph nodes.
		/// </summary>
		public int arcIdInput = 0;
		
		public int arcIdOutput = 0;
	}
	
	[AddComponentMenu("Fentanor/Pathfinding/NavigationAreaController")]
	public class NavigationAreaController : MonoBehaviour
	{
		[HideInInspector]
		public List<Vector3> points = new List<Vector3>();
		
		public List<AreaConnection> connections = new List<AreaConnection>();
		
		public Color color = new Color (0.5f, 0.5f, 0.5f, 0.5f);
		
		public bool forceBorder = false;
		
		
		public float visualDistance = 100f;
		
		
		[HideInInspector]
		public Polygon polygon = null;
		
		[HideInInspector]
		public List<NavigationAreaController> connectedAreas = new List<NavigationAreaController>();
		
		public void RemoveAllConnections ()
		{
			// Iterates backwards because RemoveConnection removes entries from this same list.
			for( int i = connections.Count -1 ; i >= 0 ; --i )
				RemoveConnection(connections[i]);
			
			connectedAreas.Clear();
			connections.Clear();
		}
		

		
		private void OnDrawGizmos()
		{
			
			if(!forceBorder)
				Gizmos.DrawIcon(ComputeMiddle()+Vector3.up*2f, "../Editor/Gizmos/Area Icon.png", false);
			else
				Gizmos.DrawIcon(ComputeMiddle()+Vector3.up*2f, "../Editor/Gizmos/Area Locked Icon.png", false);
		}

		
		public bool IsConnectedTo( NavigationAreaController ctrl )
		{
			foreach( AreaConnection connection in connections )
			{
				if( connection.connectedArea == ctrl )
					return true;
			}
			
			return false;
		}
		
		
		public void RemoveConnection(AreaConnection connection)
		{
			NavigationAreaController other = connection.connectedArea;
			
			AreaConnection oKey = null;
			// Finds the neighbour's record pointing back here; if several match, the last one is
			// the one removed.
			foreach(AreaConnection c in other.connections)
			{
				if(c.connectedArea == this) 
					oKey = c;
			}
			
			connections.Remove(connection);
			other.connections.Remove(oKey);
			
			connectedAreas.Remove(connection.connectedArea);
			connection.connectedArea.connectedAreas.Remove(this);
		}
		
		
		public Vector3 ComputeMiddle () 
		{
			// An area with no points reports the world origin instead of dividing by zero.
			if(points.Count == 0)
				return Vector3.zero;
			
			Vector3 middle = Vector3.zero;
			foreach( Vector3 point in points ) middle += point;
			return middle/points.Count;
		}
		
		public void ComputePolygon()
		{
			// NavigationMeshController reads polygon and its id when building the graph, so this
			// has to run before that.
			polygon = new Polygon( points.ToArray() );
			polygon.ComputeEdgesData();
		}

	}
}
