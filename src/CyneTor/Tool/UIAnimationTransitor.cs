/*
 * Holds one sequence each for the open, idle and close states. Play starts the sequence for the
 * requested state forward and records that state. A value outside the three cases starts nothing
 * but is still recorded.
 */
using Signal;
using UnityEngine;

namespace CyneTor.Tool
{
	public class UIAnimationTransitor : MonoBehaviour
	{
		[SerializeField] private UIAnimationSequence _openTransition;
		[SerializeField] private UIAnimationSequence _idleTransition;
		[SerializeField] private UIAnimationSequence _closeTransition;

		private UIAnimatorStateEnum _currentState;

		/// <summary>
		/// Each signal is created once and handed out by the property below, so every listener
		/// binds to the same instance.
		/// </summary>
		private readonly Signal<int> _onTransitionStart = new Signal<int>();
		private readonly Signal<int> _onTransitionEnd = new Signal<int>();

		public Signal<int> onTransitionStart
		{
			get { return _onTransitionStart; }
		}

		public Signal<int> onTransitionEnd
		{
			get { return _onTransitionEnd; }
		}

		public void Play(UIAnimatorStateEnum state)
		{
			switch (state)
			{
				case UIAnimatorStateEnum.OPEN:
					_openTransition.PlayForward();
					break;
				case UIAnimatorStateEnum.CLOSE:
					_closeTransition.PlayForward();
					break;
				case UIAnimatorStateEnum.IDLE:
					_idleTransition.PlayForward();
					break;
			}
			_currentState = state;

			Debug.Log("Change to : " + _currentState + " is WIP");
		}

		private void Stop() { }

		private void Skip() { }
	}
}
