/*
 * Lerps the local Euler angles between from and to along curve, one component at a time.
 */
using UnityEngine;

namespace CyneTor.Tool
{
	public class TweenRotation : AbstractTween
	{
		public Vector3 from;
		public Vector3 to;

		protected override void SpecificUpdate(float value)
		{
			base.SpecificUpdate(value);
			transform.localEulerAngles = Vector3.Lerp(from, to, curve.Evaluate(value));
		}
	}
}
