/*
 * Tweens the alpha of the CanvasGroup on the same object between from and to, shaped by curve.
 */
using UnityEngine;

namespace CyneTor.Tool
{
	public class TweenAlphaCanvasGroup : AbstractTween
	{
		public float from;
		public float to;

		private CanvasGroup target;

		void Awake()
		{
			target = GetComponent<CanvasGroup>();
		}

		protected override void SpecificUpdate(float value)
		{
			base.SpecificUpdate(value);
			target.alpha = Mathf.Lerp(from, to, curve.Evaluate(value));
		}
	}
}
