using UnityEngine.UI;

// Component text
namespace CyneTor.Tool
{
	/// <summary>
	/// Declares no members of its own, so it behaves exactly as Text.
	/// </summary>
	public class CustomText : Text
	{
	}
}
