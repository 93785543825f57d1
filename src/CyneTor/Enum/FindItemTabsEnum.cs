namespace CyneTor.Enum
{
	/// <summary>
	/// The tabs of the find item screen, in their order.
	/// </summary>
	public enum FindItemTabsEnum
	{
		/// <summary>
		/// Values give the tab order: MISS 0, STORE 1, GACHA 2.
		/// </summary>
		MISS,
		STORE,
		GACHA
	}
}
