/*
 * Holds an overview entry's id and name together with its parent stat id, which is stored as a
 * string.
 */
namespace CyneTor.Type
{
	public class SoldierOverviewConfig
	{
		public uint id;
		public string name = string.Empty;
		public string parentStatId = string.Empty;

		public SoldierOverviewConfig(uint id, string name, string parentStatId)
		{
			this.id = id;
			this.name = name;
			this.parentStatId = parentStatId;
		}
	}
}
