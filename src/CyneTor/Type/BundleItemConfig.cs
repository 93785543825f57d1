/*
 * Extends the shared item data with three lists: item ids, quantities and firstBonus values. Each
 * list starts empty.
 */
using CyneTor.Enum;
using System.Collections.Generic;

namespace CyneTor.Type
{
	public class BundleItemConfig : ItemConfig
	{
		public List<uint> itemIds = new List<uint>();
		public List<int> quantities = new List<int>();
		public List<int> firstBonus = new List<int>();
	}
}
