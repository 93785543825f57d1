/*
 * One mod slot at a mod level. SoldierProgression adds bsIdToEquippedBonus when the slot's bit is
 * set and bsIdToFreeBonus otherwise.
 */
using System.Collections.Generic;

namespace CyneTor.Type
{
	public class SoldierModSlotConfig
	{
		public int slotId;
		public uint gearItemId;
		public int modLevel;
		public int levelRequired;
		public Dictionary<int, float> bsIdToEquippedBonus = new Dictionary<int, float>();
		public Dictionary<int, float> bsIdToFreeBonus = new Dictionary<int, float>();
		public Dictionary<int, int> partIdToPartQuantity = new Dictionary<int, int>();
	}
}
