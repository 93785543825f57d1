/*
 * Tweens the fill amount of the Image on the same object, lerping on the raw step rather than
 * through curve.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.Tool
{
	public class TweenFillAmount : AbstractTween
	{
		public float from;
		public float to;

		private Image _target;
		
		void Awake()
		{
			_target = GetComponent<Image>();
		}

		protected override void SpecificUpdate(float value)
		{
			base.SpecificUpdate(value);
			_target.fillAmount = Mathf.Lerp(from, to, value);
		}
	}
}
