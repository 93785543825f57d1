/*
 * Animator state-machine behaviour that rebroadcasts state entry and exit as signals carrying the
 * state's short name hash. This lets a MonoBehaviour such as PopupUnityAnimation react to animator
 * states. OnDestroy disposes both signals.
 */
using UnityEngine;
using Signal;

namespace Jalratix
{
	public class PopupStateMachineWatcher : StateMachineBehaviour
	{
		#region private fields

		private Signal<int> _stateEnter = new Signal<int>();
		private Signal<int> _stateExit = new Signal<int>();

		#endregion

		#region public properties

		public Signal<int> stateEnter { get { return _stateEnter; } }

		public Signal<int> stateExit { get { return _stateExit; } }

		#endregion

		#region Disposable methods

		public void OnDestroy()
		{
			_stateEnter.Dispose();
			_stateExit.Dispose();
		}

		#endregion

		#region StateMachineBehaviour methods

		override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			_stateEnter.Execute(stateInfo.shortNameHash);
		}

		override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			_stateExit.Execute(stateInfo.shortNameHash);
		}

		#endregion
	}
}
