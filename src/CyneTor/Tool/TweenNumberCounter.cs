/*
 * Writes a number between from and to into the Text on the same object at each step, using the raw
 * step value; castToInt truncates, so 2.9 shows as 2.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.Tool
{
	public class TweenNumberCounter : AbstractTween
	{
		public float from;
		public float to;

		public bool castToInt = true;

		private Text _target;
		
		void Awake()
		{
			_target = GetComponent<Text>();
		}

		protected override void SpecificUpdate(float value)
		{
			base.SpecificUpdate(value);
			if (castToInt == true)
			{
				_target.text = ((int)Mathf.Lerp(from, to, value)).ToString();
			}
			else
			{
				_target.text = Mathf.Lerp(from, to, value).ToString();
			}
		}
	}
}
