/*
 * Shows a stat's name and value. SetConfig writes the name and fixes a white tile and a green
 * value colour, and SetValue writes the integer as text. The button is exposed so callers can hook
 * it.
 */
using UnityEngine;
using CyneTor.Type;
using CyneTor.Tool;
using CyneTor.Enum;
using CyneTor.Helper;
using UnityEngine.UI;

namespace CyneTor.Widget
{
	public class InfoSheetStatAnkerWidget : MonoBehaviour
	{
		[SerializeField]
		private CustomText _statName;
		
		[SerializeField]
		private CustomText _statValue;
		
		[SerializeField]
		private SF_BasicButton _button;
		public SF_BasicButton button
		{
			get { return _button; }
		}
		
		public void SetConfig(string name)
		{
			_statName.text = name;
			// Needs an Image on this same object.
			GetComponent<Image>().color = CustomColorHelper.TILE_WHITE;
			_statValue.color = CustomColorHelper.POWER_GREEN;
		}
		
		public void SetValue(int value)
		{
			_statValue.text = value.ToString();
		}
	}
}
