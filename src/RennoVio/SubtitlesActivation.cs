/*
 * Subtitle switch whose zero, and so default, value is Enabled.
 */
using UnityEngine;

namespace RennoVio
{
	public enum SubtitlesActivation
	{
		Enabled = 0, 
		Disabled =1,
	}
}
