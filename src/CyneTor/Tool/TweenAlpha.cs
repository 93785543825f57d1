/*
 * Tweens only the alpha of the Graphic on the same object along curve, keeping its RGB channels,
 * between from and to.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.Tool
{
	public class TweenAlpha : AbstractTween
	{
		public float from;
		public float to;

		private Graphic _target;
		Color _color;
		
		void Awake()
		{
			_target = GetComponent<Graphic>();
		}

		protected override void SpecificUpdate(float value)
		{
			base.SpecificUpdate(value);
			_color = _target.color;
			_color.a = Mathf.Lerp(from, to, curve.Evaluate(value));
			_target.color = _color;
		}
	}
}
