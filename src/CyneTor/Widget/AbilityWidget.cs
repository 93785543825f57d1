/*
 * Displays an ability as an icon sprite plus a tinted outline image.
 */
using CyneTor.Helper;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.Widget
{
	public class AbilityWidget : MonoBehaviour
	{
		[SerializeField] private Image _icon;
		[SerializeField] private Image _outlineColor;

		public void SetAbilityIcon(Sprite icon, Color outlineColor)
		{
			this._icon.sprite		= icon;
			this._outlineColor.color= outlineColor;
		}
	}
}
