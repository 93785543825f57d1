/*
 * Describes one piece of soldier equipment by family, anchor, key and mesh path. Clone returns a
 * new instance with all four fields copied.
 */
using CyneTor.Enum;
using UnityEngine;

namespace CyneTor.Type
{
	public class SoldierStuffGenerator
	{
		public SoldierStuffFamilyEnum stuffFamily;
		public SoldierAnchorEnum anchorEnum;
		public uint stuffKey;
		public string meshPath = string.Empty;

		public SoldierStuffGenerator Clone()
		{
			return new SoldierStuffGenerator { stuffKey = stuffKey, stuffFamily = stuffFamily, meshPath = meshPath, anchorEnum = anchorEnum };
		}
	}
}
