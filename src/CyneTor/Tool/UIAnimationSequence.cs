/*
 * Plays a group of clips together and reports the group as one clip. Awake picks the clip that
 * ends last and hooks its finish to EndOfSequence, which clears _isPlaying and raises the
 * sequence's own finished event.
 */
using System.Collections.Generic;

namespace CyneTor.Tool
{
	public class UIAnimationSequence : AbstractUIAnimationClip
	{
		private bool _isPlaying;
		private AbstractUIAnimationClip _lastClip;

		public List<AbstractUIAnimationClip> clips = new List<AbstractUIAnimationClip>();

		private void Awake()
		{
			ResetEndOfSequence();
		}

		/// <summary>
		/// Every clip restarts from its beginning, because each one is played with a reset.
		/// </summary>
		public override void PlayForward(bool withReset = false)
		{
			Play();
			for (int i = 0; i < clips.Count; i++)
			{
				clips[i].PlayForward(true);
			}
		}

		public override void PlayBackward(bool withReset = false)
		{
			Play();
			for (int i = 0; i < clips.Count; i++)
			{
				clips[i].PlayBackward(true);
			}
		}

		public override void Skip()
		{
			if (_isPlaying == true)
			{
				for (int i = 0; i < clips.Count; i++)
				{
					clips[i].Skip();
				}
			}
		}

		public override void Pause(bool pause)
		{
			for (int i = 0; i < clips.Count; i++)
			{
				clips[i].Pause(pause);
			}
		}

		void Play()
		{
			onStartForward.Invoke();
			_isPlaying = true;
		}

		void EndOfSequence()
		{
			_isPlaying = false;
			onFinishedForward.Invoke();
		}

		/// <summary>
		/// Looks inside nested sequences through their own end clip, and the strict comparison
		/// keeps the first clip on ties. Example: A with delay 0 and duration 1 ends at 1, and B
		/// with delay 0.5 and duration 0.8 ends at 1.3, so B wins. An empty list gives null.
		/// </summary>
		public AbstractUIAnimationClip GetEndOfSequence()
		{
			float endTime = 0f;
			AbstractUIAnimationClip endClip = null;
			AbstractUIAnimationClip lastClip = null;

			for (int i = 0; i < clips.Count; i++)
			{
				if (clips[i].GetType() == typeof(UIAnimationSequence))
				{
					lastClip = ((UIAnimationSequence)clips[i]).GetEndOfSequence();
				}
				else
				{
					lastClip = clips[i];
				}

				if (lastClip.delay + lastClip.duration > endTime)
				{
					endClip = lastClip;

					endTime = lastClip.delay + lastClip.duration;
				}
			}
			return endClip;
		}

		/// <summary>
		/// Moves the listener from the previous end clip to the current one, so call it again after
		/// changing clips.
		/// </summary>
		public void ResetEndOfSequence()
		{
			if (_lastClip != null)
			{
				_lastClip.onFinishedForward.RemoveListener(EndOfSequence);
			}
			_lastClip = GetEndOfSequence();
			if (_lastClip != null)
			{
				_lastClip.onFinishedForward.AddListener(EndOfSequence);
			}
		}
	}
}
