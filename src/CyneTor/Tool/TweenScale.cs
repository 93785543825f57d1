/*
 * Scales the transform locally between from and to, shaped by curve.
 */
using UnityEngine;

namespace CyneTor.Tool
{
	public class TweenScale : AbstractTween
	{
		public Vector3 from;
		public Vector3 to;

		protected override void SpecificUpdate(float value)
		{
			base.SpecificUpdate(value);
			transform.localScale = Vector3.Lerp(from, to, curve.Evaluate(value));
		}
	}
}
