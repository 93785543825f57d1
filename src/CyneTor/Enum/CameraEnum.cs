namespace CyneTor.Enum
{
	/// <summary>
	/// Values are implicit, so inserting a member renumbers the ones after it.
	/// </summary>
	public enum CameraEnum
	{
		HUB,
		BATTLE,
		SOLDIER_UI,  // This is not really a camera, but it's here to centralize all cameras
		MENU,
	}
}
