/*
 * Graphic that clears its mesh, so nothing is drawn while it still counts as a UI Graphic.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalratix
{
	public class EmptyGraphic : Graphic
	{
		#region Graphic methods

		protected override void OnPopulateMesh(VertexHelper vh)
		{
			vh.Clear();
		}

		#endregion
	}
}
