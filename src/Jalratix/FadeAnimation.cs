/*
 * Fades a UI GameObject's alpha from startingAlpha to endingAlpha through an iTween value tween.
 * Play records the target's current alpha and writes startingAlpha at once. Each tween update then
 * writes the tweened value to the first component found among CanvasGroup, CanvasRenderer, Image
 * and Text, in that order. Stop kills the tween by its animationId and writes the recorded alpha
 * back, so it restores something meaningful only after a Play. Clone and Mirror build new
 * instances, each with its own identifier.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jalratix.Enum;
using Jalratix.Wrapper;

namespace Jalratix
{
	[Serializable]
	public class FadeAnimation : AbstractAnimationBase
	{
		public static readonly string STARTING_ALPHA_PROPERTY_NAME = "startingAlpha";
		public static readonly string ENDING_ALPHA_PROPERTY_NAME = "endingAlpha";

		[Range(0, 1)]
		public float startingAlpha = 1.0f;

		[Range(0, 1)]
		public float endingAlpha = 1.0f;

		/// <summary>
		/// Alpha read from the target at the start of the last Play, which Stop restores. It is the
		/// pre-play alpha, not endingAlpha. Example: a fade from 1 to 0 on a group that began at 1
		/// is back at 1 once Stop runs.
		/// </summary>
		private float _finalAlpha = 0;

		public FadeAnimation()
		{
			// Each instance gets its own GUID string. iTween uses it as the tween name, and it
			// comes back as the completion argument, which is how a caller tells animations apart.
			animationId = System.Guid.NewGuid().ToString();
		}

		public override AbstractAnimationBase Clone()
		{
			// The copy receives a new animationId from the constructor, not this one's.
			FadeAnimation anim = new FadeAnimation();
			anim.isEnabled = isEnabled;
			anim.duration = duration;
			anim.delay = delay;
			anim.easeType = easeType;
			anim.loopType = loopType;
			anim.startingAlpha = startingAlpha;
			anim.endingAlpha = endingAlpha;

			return anim;
		}

		/// <summary>
		/// Create a new instance which is "from"/"to" inverted.
		/// </summary>
		/// <returns>The mirror.</returns>
		public override AbstractAnimationBase Mirror()
		{
			FadeAnimation anim = new FadeAnimation();
			anim.isEnabled = isEnabled;
			anim.duration = duration;
			anim.delay = delay;
			// Besides swapping the alpha ends, the easing goes through EaseTypeHelper.Mirror.
			// Timing and loopType are copied unchanged.
			anim.easeType = EaseTypeHelper.Mirror(easeType);
			anim.loopType = loopType;
			anim.startingAlpha = endingAlpha;
			anim.endingAlpha = startingAlpha;

			return anim;
		}

		/// <summary>
		/// Reset this component.
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			startingAlpha = 1.0f;
			endingAlpha = 1.0f;
		}

		/// <summary>
		/// Play this animation using iTween.ValueTo.
		/// </summary>
		/// <param name="target">Target.</param>
		public override void Play(GameObject target, Action<string> onCompleteCallback, bool isOut = false)
		{
			_onCompleteCallback = onCompleteCallback;

			CanvasGroup canvasGroup = target.GetComponent<CanvasGroup>();
			CanvasRenderer canvasRenderer = target.GetComponent<CanvasRenderer>();
			Image image = target.GetComponent<Image>();
			Text text = target.GetComponent<Text>();
			// Only the first component found in this order is changed. The update callback and
			// Stop use the same order, so all three touch the same component.
			if(canvasGroup != null)
			{
				_finalAlpha = canvasGroup.alpha;
				canvasGroup.alpha = startingAlpha;
			}
			else if(canvasRenderer != null)
			{
				_finalAlpha = canvasRenderer.GetAlpha();
				canvasRenderer.SetAlpha(startingAlpha);
			}
			else if(target.GetComponent<Image>() != null)
			{
				Color color = image.color;
				_finalAlpha = color.a;
				color.a = startingAlpha;
				image.color = color;
			}
			else if(target.GetComponent<Text>() != null)
			{
				Color color = text.color;
				_finalAlpha = color.a;
				color.a = startingAlpha;
				text.color = color;
			}
			else
			{
				// The tween below still starts and still reports completion. Its update callback
				// finds none of the four components and changes nothing.
				Debug.LogWarning("Cannot play a \"Fade Animation\" on this GameObject (" + target.name + ")." + Environment.NewLine + "You should add either a CanvasRenderer or a CanvasGroup Component.");
			}
			iTween.ValueTo(target, iTween.Hash("name", animationId,
				"from", startingAlpha,
				"to", endingAlpha,
				"time", duration,
				"delay", delay,
				"easeType", EaseTypeWrapper.ToiTween(easeType),
				"loopType", LoopTypeWrapper.ToiTween(loopType),
				"oncomplete", (Action<String>)((value) => { _onCompleteCallback(value); }),
				"oncompleteparams", animationId,
				"onupdate", (Action<float>)((value) => {
					CanvasGroup cg = target.GetComponent<CanvasGroup>();
					CanvasRenderer cr = target.GetComponent<CanvasRenderer>();
					Image im = target.GetComponent<Image>();
					Text t = target.GetComponent<Text>();
					if(cg != null)
						cg.alpha = value;
					else if(cr != null)
					{
						cr.SetAlpha(value);
					}
					else if(im != null)
					{
						Color color = im.color;
						color.a = value;
						im.color = color;
					}
					else if(t != null)
					{
						Color color = t.color;
						color.a = value;
						t.color = color;
					}
				})
			));
		}

		public override void Stop(GameObject target)
		{
			base.Stop(target);
			CanvasGroup canvasGroup = target.GetComponent<CanvasGroup>();
			CanvasRenderer canvasRenderer = target.GetComponent<CanvasRenderer>();
			Image image = target.GetComponent<Image>();
			Text text = target.GetComponent<Text>();
			if(canvasGroup != null)
			{
				canvasGroup.alpha = _finalAlpha;
			}
			else if(canvasRenderer != null)
			{
				canvasRenderer.SetAlpha(_finalAlpha);
			}
			else if(target.GetComponent<Image>() != null)
			{
				Color color = image.color;
				color.a = _finalAlpha;
				image.color = color;
			}
			else if(target.GetComponent<Text>() != null)
			{
				Color color = text.color;
				color.a = _finalAlpha;
				text.color = color;
			}
		}
	}
}
