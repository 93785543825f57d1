namespace CyneTor.Type
{
	/// <summary>
	/// Ids of the button states that the tab and switch panels use on their buttons.
	/// </summary>
	public static class IDs
	{
		/// <summary>
		/// These values come from SF_AbstractStateButton.StateEnum, so they stay in step with it.
		/// </summary>
		public static class BUTTON
		{
			public const int ID_ENABLE = (int)SF_AbstractStateButton.StateEnum.Enabled;
			public const int ID_SELECTED = (int)SF_AbstractStateButton.StateEnum.Selected;
			public const int ID_DISABLE = (int)SF_AbstractStateButton.StateEnum.Locked;
		}
	}
}
