/*
 * Base for find-item tiles. RefreshTile does nothing here and exists to be overridden.
 */
using UnityEngine;

namespace CyneTor.Widget
{
    public abstract class AbstractFindItemTileWidget : MonoBehaviour
    {
		public virtual void RefreshTile()
		{
		}
    }
}
