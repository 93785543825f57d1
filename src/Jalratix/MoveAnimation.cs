/*
 * Slides a GameObject's local x and y between its current position and a point offset by value in
 * the moveFrom direction, using an iTween Vector2 value tween. For an in-animation, the object is
 * first placed at the offset point and tweened back to where it was. For an out-animation, it is
 * tweened from where it is to the opposite offset. Every write keeps z from the transform, and the
 * position before Play is recorded for Stop.
 */
using System;
using UnityEngine;
using Jalratix.Enum;
using Jalratix.Wrapper;

namespace Jalratix
{
	[Serializable]
	public class MoveAnimation : AbstractAnimationBase
	{
		public static readonly string MOVE_FROM_PROPERTY_NAME = "moveFrom";
		public static readonly string VALUE_PROPERTY_NAME = "value";

		public DirectionType moveFrom = DirectionType.NONE;

		public float value = 0.0f;

		/// <summary>
		/// Local position captured at the start of Play, which Stop restores. After an
		/// out-animation is stopped, the object returns to where it stood before sliding away.
		/// </summary>
		private Vector3 _finalLocalPosition = Vector3.zero;

		public MoveAnimation()
		{
			animationId = System.Guid.NewGuid().ToString();
		}

		public override AbstractAnimationBase Clone()
		{
			MoveAnimation anim = new MoveAnimation();
			anim.isEnabled = isEnabled;
			anim.duration = duration;
			anim.delay = delay;
			anim.easeType = easeType;
			anim.loopType = loopType;

			anim.moveFrom = moveFrom;
			anim.value = value;

			return anim;
		}

		/// <summary>
		/// Create a new instance which is "from"/"to" inverted.
		/// </summary>
		/// <returns>The mirror.</returns>
		public override AbstractAnimationBase Mirror()
		{
			MoveAnimation anim = new MoveAnimation();
			anim.isEnabled = isEnabled;
			anim.duration = duration;
			anim.delay = delay;
			anim.easeType = EaseTypeHelper.Mirror(easeType);
			anim.loopType = loopType;
			// The direction is flipped through DirectionTypeHelper; the distance in value stays
			// the same.
			anim.moveFrom = DirectionTypeHelper.Mirror(moveFrom);
			anim.value = value;

			return anim;
		}

		/// <summary>
		/// Reset this component.
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			moveFrom = DirectionType.NONE;
			value = 0.0f;
		}

		/// <summary>
		/// Play this animation using iTween.ValueTo.
		/// </summary>
		/// <param name="target">Target.</param>
		public override void Play(GameObject target, Action<string> onCompleteCallback = null, bool isOut = false)
		{
			_onCompleteCallback = onCompleteCallback;

			_finalLocalPosition = target.transform.localPosition;
			Vector2 startPos = new Vector2(target.transform.localPosition.x, target.transform.localPosition.y);
			Vector2 finalPos = startPos;
			// In this branch, finalPos becomes the tween's start and startPos stays the resting
			// position it ends on. Example: at (0,0) with TOP and value 100, the object jumps to
			// (0,100) and moves down to (0,0).
			if(isOut == false)
			{
				// compute starting pos
				switch(moveFrom)
				{
					case DirectionType.TOP:
						finalPos += Vector2.up * value;
						break;

					case DirectionType.TOP_RIGHT:
						// Diagonals add value on both axes, so the offset length is value times
						// the square root of two.
						finalPos += Vector2.one * value;
						break;

					case DirectionType.RIGHT:
						finalPos += Vector2.right * value;
						break;

					case DirectionType.BOTTOM_RIGHT:
						finalPos += (Vector2.down + Vector2.right) * value;
						break;

					case DirectionType.BOTTOM:
						finalPos += Vector2.down * value;
						break;

					case DirectionType.BOTTOM_LEFT:
						finalPos += -Vector2.one * value;
						break;

					case DirectionType.LEFT:
						finalPos += Vector2.left * value;
						break;

					case DirectionType.TOP_LEFT:
						finalPos += (Vector2.up + Vector2.left) * value;
						break;
				}
				target.transform.localPosition = new Vector3(finalPos.x, finalPos.y, target.transform.localPosition.z);
			}
			else
			{
				// compute ending pos
				switch(moveFrom)
				{
					// Here the offset is subtracted and finalPos stays at the current position, so
					// the tween runs outward. Example: at (0,0) with TOP and value 100, the object
					// moves from (0,0) to (0,-100). NONE or any unlisted direction adds no offset,
					// so the tween stays in place.
					case DirectionType.TOP:
						startPos -= Vector2.up * value;
						break;

					case DirectionType.TOP_RIGHT:
						startPos -= Vector2.one * value;
						break;

					case DirectionType.RIGHT:
						startPos -= Vector2.right * value;
						break;

					case DirectionType.BOTTOM_RIGHT:
						startPos -= (Vector2.down + Vector2.right) * value;
						break;

					case DirectionType.BOTTOM:
						startPos -= Vector2.down * value;
						break;

					case DirectionType.BOTTOM_LEFT:
						startPos -= -Vector2.one * value;
						break;

					case DirectionType.LEFT:
						startPos -= Vector2.left * value;
						break;

					case DirectionType.TOP_LEFT:
						startPos -= (Vector2.up + Vector2.left) * value;
						break;
				}
			}

			iTween.ValueTo(target, iTween.Hash("name", animationId,
				"from", finalPos,
				"to", startPos,
				"time", duration,
				"delay", delay,
				"easeType", EaseTypeWrapper.ToiTween(easeType),
				"loopType", LoopTypeWrapper.ToiTween(loopType),
				"oncomplete", (Action<String>)((stringValue) => { _onCompleteCallback(stringValue); }),
				"oncompleteparams", animationId,
				"onupdate", (Action<Vector2>)((value) => {
					// Only x and y are tweened; z is reread on each update and left as it is.
					target.transform.localPosition = new Vector3(value.x, value.y, target.transform.localPosition.z);
				})
			));
		}

		public override void Stop(GameObject target)
		{
			base.Stop(target);
			target.transform.localPosition = _finalLocalPosition;
		}
	}
}
