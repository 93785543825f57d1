/*
 * Base for components that move one value between a start state and an end state over time.
 * PlayForward or PlayBackward sets the direction and enables the component. Update then waits out
 * delay, moves _stepValue toward 1 or 0 by elapsed time over duration, and hands each step to
 * SpecificUpdate, which subclasses override to apply it. At either end, CheckEndOfAnimation
 * applies loopType.
 */
using UnityEngine;

namespace CyneTor.Tool
{
	[System.Serializable]
	public abstract class AbstractTween : AbstractUIAnimationClip
	{
		/// <summary>
		/// ONCE stops at the end, LOOP restarts in the same direction, PING_PONG reverses forever,
		/// and BOUNCE goes forward, comes back once and stops.
		/// </summary>
		public enum LoopType
		{
			ONCE,
			LOOP,
			PING_PONG,
			BOUNCE
		}

		public LoopType loopType;
		/// <summary>
		/// Uses unscaled delta time, so the tween keeps running when the time scale is 0; the delay
		/// still uses scaled Time.time.
		/// </summary>
		public bool ignoreTimeScale;

		public AnimationCurve curve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));	

		private float _stepValue;

		private float _startingTime;
		private bool _isPlayingForward = true;

		public override void PlayForward(bool withReset = false)
		{
			if (withReset == true)
			{
				ResetTween(true);
			}
			_isPlayingForward = true;
			Play();
		}

		public override void PlayBackward(bool withReset = false)
		{
			if (withReset == true)
			{
				ResetTween(false);
			}
			_isPlayingForward = false;
			Play();
		}

		public override void Pause(bool pause)
		{
			base.Pause(pause);
			enabled = !pause;
		}

		/// <summary>
		/// BOUNCE jumps to the start, where it would end anyway; the other types jump to the end of
		/// the current direction, then stop and fire onFinishedForward.
		/// </summary>
		public override void Skip()
		{
			base.Skip();
			if (loopType == LoopType.BOUNCE)
			{
				ResetTween(true);
			}
			else
			{
				ResetTween(!_isPlayingForward);
			}
			Pause(true);
			onFinishedForward.Invoke();
		}
		protected void Play()
		{
			enabled = true;
			_startingTime = Time.time;
			if (_stepValue == 0f)
			{
				onStartForward.Invoke();
			}
			else if (_stepValue == -1f)
			{
				onFinishedForward.Invoke();
			}
		}

		private void Update()
		{
			if (Time.time < _startingTime + this.delay)
			{
				return;
			}
			if (_isPlayingForward == true)
			{
				if (duration > 0f)
				{
					// Example: a duration of 2 at 0.016 s per frame adds 0.008 a frame and reaches
					// 1 after about 125 frames.
					_stepValue += (ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime) / duration;
				}
				else
				{
					_stepValue = 1f;
				}
				if (_stepValue >= 1f)
				{
					// Passes exactly 1, so an overshooting step never moves the target past its
					// end value.
					SpecificUpdate(1f);
					CheckEndOfAnimation(true);
				}
				else
				{
					SpecificUpdate(_stepValue);
				}
			}
			else
			{
				if (duration > 0f)
				{
					_stepValue -= (ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime) / duration;
				}
				else
				{
					_stepValue = 0f;
				}
				if (_stepValue <= 0f)
				{
					SpecificUpdate(0f);
					CheckEndOfAnimation(false);
				}
				else
				{
					SpecificUpdate(_stepValue);
				}
			}
		}

		protected virtual void SpecificUpdate(float _Value) { }

		public void ResetTween(bool resetToBeginState = true)
		{
			if (resetToBeginState)
			{
				_stepValue = 0f;
				_isPlayingForward = true;
			}
			else
			{
				_stepValue = 1f;
				_isPlayingForward = false;
			}
			SpecificUpdate(_stepValue);
		}

		void CheckEndOfAnimation(bool isPlayingForward)
		{
			switch (loopType)
			{
				case LoopType.ONCE:
					enabled = false;
					if (isPlayingForward == true)
					{
						onFinishedForward.Invoke();
					}
					else
					{
						onStartForward.Invoke();
					}
					break;
				case LoopType.LOOP:
					if (_isPlayingForward == true)
					{
						ResetTween();
					}
					else
					{
						ResetTween(false);
					}
					break;
				case LoopType.PING_PONG:
					_isPlayingForward ^= true;
					break;
				case LoopType.BOUNCE:
					if (_isPlayingForward == true)
					{
						_isPlayingForward ^= true;
					}
					else
					{
						enabled = false;
						onFinishedForward.Invoke();
					}
					break;
				default:
					break;
			}
		}
	}
}
