/*
 * Keeps a list of hole volumes, each with position, rotation, size and a sphere-or-box flag, and
 * draws them as yellow wireframes in the editor scene view.
 */
using Fentanor.Type;
using UnityEngine;
using System.Collections.Generic;

namespace Fentanor.AI.Controller.Pathfinding
{
	[AddComponentMenu("Fentanor/Pathfinding/HoleNavigationController")]
	public class HoleNavigationController : MonoBehaviour
	{
		public List<Transform3D> holes = new List<Transform3D>();
		
		void OnDrawGizmos()
		{
			Gizmos.color = Color.yellow;
			foreach(Transform3D hole in holes)
			{
				// The shapes are unit sized and scaled by size, so size gives each hole's full
				// extent.
				Matrix4x4 trs = Matrix4x4.TRS(hole.position, Quaternion.Euler(hole.angles), hole.size);
				Gizmos.matrix = trs;
				if(hole.sphere)
					Gizmos.DrawWireSphere(Vector3.zero, .5f);
				else
					Gizmos.DrawWireCube(Vector3.zero, Vector3.one);
			}
			Gizmos.matrix = new Matrix4x4();
		}
	}
}
