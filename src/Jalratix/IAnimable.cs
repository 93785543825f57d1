/*
 * Contract for objects that show, hide or skip, signalling when each phase starts and ends.
 */
using UnityEngine;
using Signal;

namespace Jalratix {
	public interface IAnimable 
	{
		Signal.Signal showStarted { get; }
		Signal.Signal hideStarted { get; }
		Signal.Signal showEnded   { get; }
		Signal.Signal hideEnded   { get; }

		void Show();
		void Hide();
		void Skip();
	}
}
