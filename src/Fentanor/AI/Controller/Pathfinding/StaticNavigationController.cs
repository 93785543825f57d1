/*
 * Holds a walkable flag for a scene object, listed in the component menu and run in edit mode; its
 * gizmo pass merges the bounds of its child renderers.
 */
using Fentanor.Type;
using UnityEngine;

namespace Fentanor.AI.Controller.Pathfinding
{
	[ExecuteInEditMode]
	[AddComponentMenu("Fentanor/Pathfinding/StaticNavigationController")]
	public class StaticNavigationController : MonoBehaviour
	{	
		/// <summary>
		/// Public, so it can be set per object in the inspector.
		/// </summary>
		public bool walkable = true;
		
		void OnDrawGizmos()
		{
			Bounds bounds = new Bounds();
			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			
			foreach(Renderer renderer in renderers)
			{
				bounds.min = new Vector3(Mathf.Min(bounds.min.x, renderer.bounds.min.x), Mathf.Min(bounds.min.y, renderer.bounds.min.y), Mathf.Min(bounds.min.z, renderer.bounds.min.z));
				bounds.max = new Vector3(Mathf.Max(bounds.max.x, renderer.bounds.max.x), Mathf.Max(bounds.max.y, renderer.bounds.max.y), Mathf.Max(bounds.max.z, renderer.bounds.max.z));					
			}
		}
	}
}
