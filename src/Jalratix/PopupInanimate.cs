/*
 * IAnimable with no animation: Show and Hide raise their started and ended signals back to back in
 * the same call, so anything waiting on showEnded or hideEnded is notified at once. Skip has
 * nothing to cut short.
 */
using UnityEngine;
using Signal;

namespace Jalratix
{
	class PopupInanimate : MonoBehaviour, IAnimable
	{
		private Signal.Signal _showStarted = new Signal.Signal();
		private Signal.Signal _hideStarted = new Signal.Signal();
		private Signal.Signal _showEnded = new Signal.Signal();
		private Signal.Signal _hideEnded = new Signal.Signal();

		#region IAnimable implementation

		public Signal.Signal hideEnded
		{
			get
			{
				return _hideEnded;
			}
		}

		public Signal.Signal hideStarted
		{
			get
			{
				return _hideStarted;
			}
		}

		public Signal.Signal showEnded
		{
			get
			{
				return _showEnded;
			}
		}

		public Signal.Signal showStarted
		{
			get
			{
				return _showStarted;
			}
		}

		public void Hide()
		{
			_hideStarted.Execute();
			_hideEnded.Execute();
		}

		public void Show()
		{
			_showStarted.Execute();
			_showEnded.Execute();
		}

		public void Skip()
		{
		}

		#endregion
	}
}
