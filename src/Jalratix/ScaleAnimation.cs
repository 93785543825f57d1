/*
 * Tweens a GameObject's local x and y scale from startingScale to endingScale with an iTween value
 * tween, after writing startingScale immediately. isOut does not change the path. The z scale is
 * set to 1 at the start and on every update. The scale before Play is recorded so Stop can restore
 * it.
 */
using System;
using UnityEngine;
using Jalratix.Enum;
using Jalratix.Wrapper;

namespace Jalratix
{
	[Serializable]
	public class ScaleAnimation : AbstractAnimationBase
	{
		public static readonly string STARTING_SCALE_PROPERTY = "startingScale";
		public static readonly string ENDING_SCALE_PROPERTY = "endingScale";

		public Vector2 startingScale = Vector2.one;
		public Vector2 endingScale = Vector2.one;

		/// <summary>
		/// Scale captured at the start of Play, including its z. Stop writes it back whole, so a z
		/// other than 1 returns only then.
		/// </summary>
		private Vector3 _finalLocalScale = Vector3.one;

		public ScaleAnimation()
		{
			animationId = System.Guid.NewGuid().ToString();
		}

		public override AbstractAnimationBase Clone()
		{
			ScaleAnimation anim = new ScaleAnimation();
			anim.isEnabled = isEnabled;
			anim.duration = duration;
			anim.delay = delay;
			anim.easeType = easeType;
			anim.loopType = loopType;
			anim.startingScale = startingScale;
			anim.endingScale = endingScale;

			return anim;
		}

		/// <summary>
		/// Create a new instance which is "from"/"to" inverted.
		/// </summary>
		/// <returns>The mirror.</returns>
		public override AbstractAnimationBase Mirror()
		{
			ScaleAnimation anim = new ScaleAnimation();
			anim.isEnabled = isEnabled;
			anim.duration = duration;
			anim.delay = delay;
			anim.easeType = EaseTypeHelper.Mirror(easeType);
			anim.loopType = loopType;
			// The two scales are swapped, and the easing goes through EaseTypeHelper.Mirror.
			anim.startingScale = endingScale;
			anim.endingScale = startingScale;

			return anim;
		}

		public override void Reset()
		{
			base.Reset();
			startingScale = Vector2.one;
			endingScale = Vector2.one;
		}

		public override void Play(GameObject target, Action<string> onCompleteCallback, bool isOut = false)
		{
			_onCompleteCallback = onCompleteCallback;

			_finalLocalScale = target.transform.localScale;

			// Written before the tween starts, so the object already shows startingScale during
			// any delay.
			target.transform.localScale = new Vector3(startingScale.x, startingScale.y, 1.0f);
			iTween.ValueTo(target, iTween.Hash("name", animationId,
				"from", startingScale,
				"to", endingScale,
				"time", duration,
				"delay", delay,
				"easeType", EaseTypeWrapper.ToiTween(easeType),
				"loopType", LoopTypeWrapper.ToiTween(loopType),
				"oncomplete", (Action<String>)((value) => { onCompleteCallback(value); }),
				"oncompleteparams", animationId,
				"onupdate", (Action<Vector2>)((value) => {
					target.transform.localScale = new Vector3(value.x, value.y, 1.0f);
				})
			));
		}

		public override void Stop(GameObject target)
		{
			base.Stop(target);
			target.transform.localScale = _finalLocalScale;
		}
	}
}
