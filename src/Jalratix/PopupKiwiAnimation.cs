/*
 * IAnimable whose Show, Hide and Skip do nothing. Its four signals can be bound but this class
 * never raises them, so a view waiting on showEnded or hideEnded through it is not notified from
 * here.
 */
using UnityEngine;
using Signal;

namespace Jalratix
{
	public class PopupKiwiAnimation : IAnimable
	{
		private Signal.Signal _showStarted = new Signal.Signal();
		private Signal.Signal _hideStarted = new Signal.Signal();
		private Signal.Signal _showEnded = new Signal.Signal();
		private Signal.Signal _hideEnded = new Signal.Signal();

		#region IAnimable implementation

		public void Show()
		{

		}

		public void Hide()
		{

		}

		public void Skip()
		{

		}

		public Signal.Signal showStarted
		{
			get
			{
				return _showStarted;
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

		public Signal.Signal hideEnded
		{
			get
			{
				return _hideEnded;
			}
		}

		#endregion
	}
}
