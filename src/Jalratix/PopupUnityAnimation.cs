/*
 * IAnimable backed by an Animator: Show, Hide and Skip set triggers, and the ended signals fire
 * when the state machine reaches its resting states. Those states are reported by a
 * PopupStateMachineWatcher placed on the Animator. Start looks up the Animator and wires the
 * watcher's entry signal to OnStateEnter, so Start must have run before Show or Hide are called.
 */
using UnityEngine;
using Signal;

namespace Jalratix
{
	public class PopupUnityAnimation : MonoBehaviour, IAnimable
	{
		#region Internal fields

		/// <summary>
		/// STATE_SHOW equals TRIGGER_SHOW and STATE_HIDE equals TRIGGER_HIDE, because each pair
		/// hashes the same name.
		/// </summary>
		public static readonly int STATE_HIDE = Animator.StringToHash("Hide");
		public static readonly int STATE_SHOW = Animator.StringToHash("Show");
		public static readonly int STATE_STAY = Animator.StringToHash("Stay");
		public static readonly int STATE_INVISIBLE = Animator.StringToHash("Invisible");

		public static readonly int TRIGGER_SHOW = Animator.StringToHash("Show");
		public static readonly int TRIGGER_HIDE = Animator.StringToHash("Hide");
		public static readonly int TRIGGER_SKIP = Animator.StringToHash("Skip");

		private Animator _animator = null;
		private PopupStateMachineWatcher _popupStateMachineWatcher = null;

		private Signal.Signal _showStarted = new Signal.Signal();
		private Signal.Signal _hideStarted = new Signal.Signal();
		private Signal.Signal _showEnded = new Signal.Signal();
		private Signal.Signal _hideEnded = new Signal.Signal();

		#endregion

		#region IAnimable methods

		public Signal.Signal showStarted { get { return _showStarted; } }

		public Signal.Signal hideStarted { get { return _hideStarted; } }

		public Signal.Signal showEnded { get { return _showEnded; } }

		public Signal.Signal hideEnded { get { return _hideEnded; } }

		public void Show()
		{
			SetTrigger(TRIGGER_SHOW);
			// The started signal fires in the same call as the trigger, while the ended signal
			// waits for the animator to reach Stay.
			_showStarted.Execute();
		}

		public void Hide()
		{
			SetTrigger(TRIGGER_HIDE);
			_hideStarted.Execute();
		}

		public void Skip()
		{
			// Skip raises no signal of its own; the ended signal still comes from the state the
			// animator lands in.
			SetTrigger(TRIGGER_SKIP);
		}

		#endregion

		#region MonoBehaviour methods

		public void Start()
		{
			_animator = GetComponent<Animator>();

			if (_animator == null)
				Debug.LogError("Missing Animator component on " + gameObject.name);

			_popupStateMachineWatcher = _animator.GetBehaviour<PopupStateMachineWatcher>();

			if (_popupStateMachineWatcher == null)
				Debug.LogError("Missing PopupStateMachineWatcher on Animator component on " + gameObject.name);

			_popupStateMachineWatcher.stateEnter.Bind(OnStateEnter);
			_popupStateMachineWatcher.stateEnter.Bind(OnStateExit);
		}

		#endregion

		#region Public methods

		public void SetTrigger(int triggerId)
		{
			_animator.SetTrigger(triggerId);
		}

		public void SetBool(int boolId, bool boolValue)
		{
			_animator.SetBool(boolId, boolValue);
		}

		public void SetFloat(int floatId, float floatValue)
		{
			_animator.SetFloat(floatId, floatValue);
		}

		#endregion

		#region Private methods

		private void OnStateEnter(int stateHash)
		{
			// Entering Invisible marks the end of a hide, and entering Stay marks the end of a
			// show. Entering any other state, such as Show or Hide, raises nothing.
			if (stateHash == STATE_INVISIBLE)
				_hideEnded.Execute();
			else if (stateHash == STATE_STAY)
				_showEnded.Execute();
		}

		private void OnStateExit(int stateHash)
		{
		}

		#endregion
	}
}
