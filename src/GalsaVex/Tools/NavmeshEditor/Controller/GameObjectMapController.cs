/*
 * Holds a list of scene GameObjects in walkable; the empty AddComponentMenu path hides the
 * component from the Component menu.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalsaVex.Tools.NavmeshEditor.Controller
{
	[AddComponentMenu("")]
	public class GameObjectMapController : MonoBehaviour
	{
		public List<GameObject>			walkable		= new List<GameObject>();
	}
}
