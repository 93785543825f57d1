using CyneTor.Enum;

namespace CyneTor.Type
{
	// state ids of the price buttons, the ButtonStateEnum values
	public enum BasicPriceButtonEnum
	{
		/// <summary>
		/// Each value equals its ButtonStateEnum value, so either enum can be cast to the other as
		/// a state id.
		/// </summary>
		BASIC = ButtonStateEnum.NORMAL,
		DISABLE = ButtonStateEnum.NOT_ENOUGH,
		CTA = ButtonStateEnum.CALL_TO_ACTION
	}

	// image components of the price buttons: the background (0), then one currency icon per price
	public enum BasicPriceImageIndiceEnum
	{
		CURRENCY_ICON_ONE = 1
	}

	// text components of the price buttons: one cost per price
	public enum BasicPriceTextIndiceEnum
	{
		COST_ONE
	}
}
