/*
 * Base item data that the typed item configurations extend. Every string field starts empty rather
 * than null. The Event, Gear, Token and Weapon subclasses set type in their constructors.
 */
using CyneTor.Enum;

namespace CyneTor.Type
{
	public class ItemConfig
	{
		public uint id;
		public ItemTypeEnum type;
		public string referenceId = string.Empty;
		public string name = string.Empty;
		public string nameKey = string.Empty;
		public string descriptionKey = string.Empty;
		public string iconPath = string.Empty;
	}
}
