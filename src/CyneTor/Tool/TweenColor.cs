/*
 * Tweens the whole color of the Graphic on the same object, lerping on the raw step rather than
 * through curve.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.Tool
{
	public class TweenColor : AbstractTween
	{
		public Color from;
		public Color to;

		private Graphic _target;
		
		void Awake()
		{
			_target = GetComponent<Graphic>();
		}

		protected override void SpecificUpdate(float value)
		{
			base.SpecificUpdate(value);
			_target.color = Color.Lerp(from, to, value);
		}
	}
}
