/*
 * Kinds of store, numbered 0 to 5 in the listed order.
 */
namespace CyneTor.Enum
{
	public enum StoreTypeEnum
	{
		BUNDLE,
		GATCHA,
		ENERGY,
		BONUS,
		CURRENCY,
		ITEM,
	}
}
