namespace CyneTor.Enum
{
	/// <summary>
	/// CIRCLE is 0, the value an unset field holds.
	/// </summary>
	public enum AreaFxEnum
	{
		//Fixed sized area
		CIRCLE,
		CONE,
		RECTANGLE
	}
}
