/*
 * Tweens the RectTransform size delta along curve; the cast requires the object to have a
 * RectTransform.
 */
using UnityEngine;

namespace CyneTor.Tool
{
	public class TweenSizeDelta : AbstractTween
	{
		public Vector2 from;
		public Vector2 to;

		protected override void SpecificUpdate(float value)
		{
			base.SpecificUpdate(value);
			((RectTransform)transform).sizeDelta = Vector2.Lerp(from, to, curve.Evaluate(value));
		}
	}
}
