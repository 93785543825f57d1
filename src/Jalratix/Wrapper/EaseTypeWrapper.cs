/*
 * Converts the library's own EaseType values into iTween.EaseType so that animations can be handed
 * to iTween. Each named curve maps one to one to its iTween counterpart, and anything unmatched
 * falls back to linear with a warning.
 */
using Jalratix.Enum;
using UnityEngine;

namespace Jalratix.Wrapper
{
	public class EaseTypeWrapper
	{
		/// <summary>
		/// Covers the in, out and in-out forms of quad, cubic, quart, quint, sine, expo, circ,
		/// bounce, back and elastic, plus LINEAR and SPRING, for 32 mapped values.
		/// </summary>
		public static iTween.EaseType ToiTween(Jalratix.Enum.EaseType easeType)
		{
			switch(easeType)
			{
				case EaseType.EASEINQUAD      : 
					return iTween.EaseType.easeInQuad;

				case EaseType.EASEOUTQUAD     : 
					return iTween.EaseType.easeOutQuad;

				case EaseType.EASEINOUTQUAD   :
					return iTween.EaseType.easeInOutQuad;

				case EaseType.EASEINCUBIC     :
					return iTween.EaseType.easeInCubic;
				
				case EaseType.EASEOUTCUBIC    :
					return iTween.EaseType.easeOutCubic;

				case EaseType.EASEINOUTCUBIC  :
					return iTween.EaseType.easeInOutCubic;

				case EaseType.EASEINQUART     :
					return iTween.EaseType.easeInQuart;

				case EaseType.EASEOUTQUART    :
					return iTween.EaseType.easeOutQuart;

				case EaseType.EASEINOUTQUART  :
					return iTween.EaseType.easeInOutQuart;

				case EaseType.EASEINQUINT     :
					return iTween.EaseType.easeInQuint;

				case EaseType.EASEOUTQUINT    :
					return iTween.EaseType.easeOutQuint;

				case EaseType.EASEINOUTQUINT  :
					return iTween.EaseType.easeInOutQuint;

				case EaseType.EASEINSINE      :
					return iTween.EaseType.easeInSine;

				case EaseType.EASEOUTSINE     :
					return iTween.EaseType.easeOutSine;

				case EaseType.EASEINOUTSINE   :
					return iTween.EaseType.easeInOutSine;

				case EaseType.EASEINEXPO      :
					return iTween.EaseType.easeInExpo;

				case EaseType.EASEOUTEXPO     :
					return iTween.EaseType.easeOutExpo;

				case EaseType.EASEINOUTEXPO   :
					return iTween.EaseType.easeInOutExpo;


				case EaseType.EASEINCIRC      :
					return iTween.EaseType.easeInCirc;

				case EaseType.EASEOUTCIRC     :
					return iTween.EaseType.easeOutCirc;

				case EaseType.EASEINOUTCIRC   :
					return iTween.EaseType.easeInOutCirc;

				// LINEAR and SPRING have no in/out forms, which is also why EaseTypeHelper.Mirror
				// returns them unchanged.
				case EaseType.LINEAR          :
					return iTween.EaseType.linear;

				case EaseType.SPRING          :
					return iTween.EaseType.spring;

				case EaseType.EASEINBOUNCE    :
					return iTween.EaseType.easeInBounce;

				case EaseType.EASEOUTBOUNCE   :
					return iTween.EaseType.easeOutBounce;

				case EaseType.EASEINOUTBOUNCE :
					return iTween.EaseType.easeInOutBounce;

				case EaseType.EASEINBACK      :
					return iTween.EaseType.easeInBack;

				case EaseType.EASEOUTBACK     :
					return iTween.EaseType.easeOutBack;

				case EaseType.EASEINOUTBACK   :
					return iTween.EaseType.easeInOutBack;

				case EaseType.EASEINELASTIC   :
					return iTween.EaseType.easeInElastic;

				case EaseType.EASEOUTELASTIC  :
					return iTween.EaseType.easeOutElastic;

				case EaseType.EASEINOUTELASTIC:
					return iTween.EaseType.easeInOutElastic;

				// Reached for any value without a case, such as an integer cast to EaseType
				// outside the named members. The warning names the value, and linear is returned
				// so the caller still gets a usable ease.
				default :
					Debug.LogWarning(string.Concat("This EaseType could ne be found in iTween library (", easeType, ")\"iTween.EaseType.linear\" will be used instead"));
					return iTween.EaseType.linear;
			}
		}
	}
}
