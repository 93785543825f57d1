/*
 * Moves the transform between from and to along curve, in world space or, with useLocalPosition,
 * relative to its parent.
 */
using UnityEngine;

namespace CyneTor.Tool
{
	public class TweenPosition : AbstractTween
	{
		public bool useLocalPosition;
		public Vector3 from;
		public Vector3 to;

		protected override void SpecificUpdate(float value)
		{
			base.SpecificUpdate(value);
			if (!useLocalPosition)
			{
				transform.position = Vector3.Lerp(from, to, curve.Evaluate(value));
			}
			else
			{
				transform.localPosition = Vector3.Lerp(from, to, curve.Evaluate(value));
			}
		}
	}
}
