/*
 * Negative numeric names for the standard select and informative popups.
 */
namespace Jalratix
{
	public enum StandardPopupNames
	{
		SELECT                                          = -9,
		INFORMATIVE                                     = -10
	}
}
