/*
 * Shows one stat row. The title and description are uppercased once in SetConfig. SetValue writes
 * the value unchanged, so the value can be refreshed without touching the labels.
 */
using UnityEngine;
using CyneTor.Tool;

namespace CyneTor.Widget
{
	public class InfoSheetStatRowWidget : MonoBehaviour
	{
		[SerializeField]
		private CustomText _title;
		
		[SerializeField]
		private CustomText _description;
		
		[SerializeField]
		private CustomText _value;
		
		public void SetConfig(string title, string description)
		{
			_title.text = title.ToUpper();
			_description.text = description.ToUpper();
		}
		
		public void SetValue(string value)
		{
			_value.text = value;
		}
	}
}
