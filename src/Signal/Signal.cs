/*
 * Four classes keep an ordered list of callbacks and call each one, in bind order, with zero to
 * three arguments. They differ only in how many arguments their callbacks take. Execute raises a
 * lock flag while it runs, so Bind and Unbind called from inside a callback are queued and applied
 * only after the loop. Any callback may call StopExecution to skip the rest of the current run.
 * Outside a run, Bind throws on a duplicate and Unbind throws on an unknown callback.
 */
using System;
using System.Collections.Generic;

namespace Signal
{
	public class Signal<T>
	{
		/// <summary>
		/// Callbacks are kept in bind order, which is also the order Execute calls them in.
		/// </summary>
		private List<Action<T>> _callbacks = new List<Action<T>>();
		private List<Action<T>> _toAdd = new List<Action<T>>();
		private List<Action<T>> _toRemove = new List<Action<T>>();
		/// <summary>
		/// Stays true from the start to the end of the callback loop in Execute. If a callback
		/// throws, it stays true, so later Bind and Unbind calls keep being queued until the next
		/// Execute finishes.
		/// </summary>
		private bool _lock = false;
		/// <summary>
		/// Checked before each callback is called, and reset at the end of Execute. If it is set
		/// outside a run, the next Execute calls no callbacks at all.
		/// </summary>
		private bool _stopped = false;

		private void Add(Action<T> callback)
		{
			_callbacks.Add(callback);
		}

		private void Remove(Action<T> callback)
		{
			_callbacks.Remove(callback);
		}

		public void StopExecution()
		{
			_stopped = true;
		}

		public void Bind(Action<T> callback)
		{
			// While the lock is up, the callback is queued without the duplicate check, so binding
			// the same delegate twice during one run adds it twice.
			if (_lock)
			{
				_toAdd.Add(callback);
			}
			else
			{
				// Delegates compare by target and method, so binding the same method on the same
				// object again counts as a duplicate.
				if (!HasCallback(callback))
				{
					Add(callback);
				}
				else
				{
					throw new Exception("This callback already exists.");
				}
			}
		}

		public bool HasCallback(Action<T> callback)
		{
			return (_callbacks.IndexOf(callback) != -1);
		}

		public void Unbind(Action<T> callback)
		{
			if (_lock)
			{
				// A queued removal is not checked here. If the callback is not bound, List.Remove
				// later returns false and nothing happens.
				_toRemove.Add(callback);
			}
			else
			{
				if (HasCallback(callback))
				{
					Remove(callback);
				}
				else
				{
					throw new Exception("This callback does not exist.");
				}
			}
		}

		public void Execute(T value)
		{
			_lock = true;

			// Counting by index with the bound read each pass avoids the error a foreach loop
			// would raise if the list changed during the run. Queuing keeps the list unchanged
			// inside the loop.
			for (int i = 0; i < _callbacks.Count && !_stopped; i++)
			{
				_callbacks[i].Invoke(value);
			}

			// The lock drops before the queues are applied, so Add and Remove change the list
			// directly.
			_lock = false;

			// Removals run before additions. If callback A is bound and is both unbound and
			// rebound during one run, it is removed and then appended, so it stays bound but moves
			// to the end of the order.
			if (_toRemove.Count > 0)
			{
				for (int i = 0; i < _toRemove.Count; i++)
				{
					Remove(_toRemove[i]);
				}

				_toRemove.Clear();
			}

			if (_toAdd.Count > 0)
			{
				for (int i = 0; i < _toAdd.Count; i++)
				{
					Add(_toAdd[i]);
				}

				_toAdd.Clear();
			}

			// Clearing the flag here confines StopExecution to the run in which it was called.
			_stopped = false;
		}

		/// <summary>
		/// Only bound callbacks are cleared. Queued changes stay, and the instance can still be
		/// bound again afterwards.
		/// </summary>
		public void Dispose()
		{
			_callbacks.Clear();
		}
	}

	public class Signal
	{
		private List<Action> _callbacks = new List<Action>();
		private List<Action> _toAdd = new List<Action>();
		private List<Action> _toRemove = new List<Action>();
		private bool _lock = false;
		private bool _stopped = false;

		private void Add(Action callback)
		{
			_callbacks.Add(callback);
		}

		private void Remove(Action callback)
		{
			_callbacks.Remove(callback);
		}

		public void StopExecution()
		{
			_stopped = true;
		}

		public void Bind(Action callback)
		{
			if (_lock)
			{
				_toAdd.Add(callback);
			}
			else
			{
				if (!HasCallback(callback))
				{
					Add(callback);
				}
				else
				{
					throw new Exception("This callback already exists.");
				}
			}
		}

		public bool HasCallback(Action callback)
		{
			return (_callbacks.IndexOf(callback) != -1);
		}

		public void Unbind(Action callback)
		{
			if (_lock)
			{
				_toRemove.Add(callback);
			}
			else
			{
				if (HasCallback(callback))
				{
					Remove(callback);
				}
				else
				{
					throw new Exception("This callback does not exist.");
				}
			}
		}

		/// <summary>
		/// Same flow as the one-argument Execute, with callbacks invoked without arguments.
		/// </summary>
		public void Execute()
		{
			_lock = true;

			for (int i = 0; i < _callbacks.Count && !_stopped; i++)
			{
				_callbacks[i]();
			}

			_lock = false;

			if (_toRemove.Count > 0)
			{
				for (int i = 0; i < _toRemove.Count; i++)
				{
					Remove(_toRemove[i]);
				}

				_toRemove.Clear();
			}

			if (_toAdd.Count > 0)
			{
				for (int i = 0; i < _toAdd.Count; i++)
				{
					Add(_toAdd[i]);
				}

				_toAdd.Clear();
			}

			_stopped = false;
		}

		public void Dispose()
		{
			_callbacks.Clear();
		}
	}

	public class Signal<T1, T2>
	{
		private List<Action<T1, T2>> _callbacks = new List<Action<T1, T2>>();
		private List<Action<T1, T2>> _toAdd = new List<Action<T1, T2>>();
		private List<Action<T1, T2>> _toRemove = new List<Action<T1, T2>>();
		private bool _lock = false;
		private bool _stopped = false;

		private void Add(Action<T1, T2> callback)
		{
			_callbacks.Add(callback);
		}

		private void Remove(Action<T1, T2> callback)
		{
			_callbacks.Remove(callback);
		}

		public void StopExecution()
		{
			_stopped = true;
		}

		public void Bind(Action<T1, T2> callback)
		{
			if (_lock)
			{
				_toAdd.Add(callback);
			}
			else
			{
				if (!HasCallback(callback))
				{
					Add(callback);
				}
				else
				{
					throw new Exception("This callback already exists.");
				}
			}
		}

		public bool HasCallback(Action<T1, T2> callback)
		{
			return (_callbacks.IndexOf(callback) != -1);
		}

		public void Unbind(Action<T1, T2> callback)
		{
			if (_lock)
			{
				_toRemove.Add(callback);
			}
			else
			{
				if (HasCallback(callback))
				{
					Remove(callback);
				}
				else
				{
					throw new Exception("This callback does not exist.");
				}
			}
		}

		/// <summary>
		/// Same lock, stop and queue flow as the one-argument version, passing both values to each
		/// callback.
		/// </summary>
		public void Execute(T1 value1, T2 value2)
		{
			_lock = true;

			for (int i = 0; i < _callbacks.Count && !_stopped; i++)
			{
				_callbacks[i].Invoke(value1, value2);
			}

			_lock = false;

			if (_toRemove.Count > 0)
			{
				for (int i = 0; i < _toRemove.Count; i++)
				{
					Remove(_toRemove[i]);
				}

				_toRemove.Clear();
			}

			if (_toAdd.Count > 0)
			{
				for (int i = 0; i < _toAdd.Count; i++)
				{
					Add(_toAdd[i]);
				}

				_toAdd.Clear();
			}

			_stopped = false;
		}

		public void Dispose()
		{
			_callbacks.Clear();
		}
	}

	public class Signal<T1, T2, T3>
	{
		private List<Action<T1, T2, T3>> _callbacks = new List<Action<T1, T2, T3>>();
		private List<Action<T1, T2, T3>> _toAdd = new List<Action<T1, T2, T3>>();
		private List<Action<T1, T2, T3>> _toRemove = new List<Action<T1, T2, T3>>();
		private bool _lock = false;
		private bool _stopped = false;

		private void Add(Action<T1, T2, T3> callback)
		{
			_callbacks.Add(callback);
		}

		private void Remove(Action<T1, T2, T3> callback)
		{
			_callbacks.Remove(callback);
		}

		public void StopExecution()
		{
			_stopped = true;
		}

		public void Bind(Action<T1, T2, T3> callback)
		{
			if (_lock)
			{
				_toAdd.Add(callback);
			}
			else
			{
				if (!HasCallback(callback))
				{
					Add(callback);
				}
				else
				{
					throw new Exception("This callback already exists.");
				}
			}
		}

		public bool HasCallback(Action<T1, T2, T3> callback)
		{
			return (_callbacks.IndexOf(callback) != -1);
		}

		public void Unbind(Action<T1, T2, T3> callback)
		{
			if (_lock)
			{
				_toRemove.Add(callback);
			}
			else
			{
				if (HasCallback(callback))
				{
					Remove(callback);
				}
				else
				{
					throw new Exception("This callback does not exist.");
				}
			}
		}

		/// <summary>
		/// Same flow again with three values. Removals are applied before additions, as in the
		/// other classes.
		/// </summary>
		public void Execute(T1 value1, T2 value2, T3 value3)
		{
			_lock = true;

			for (int i = 0; i < _callbacks.Count && !_stopped; i++)
			{
				_callbacks[i].Invoke(value1, value2, value3);
			}

			_lock = false;

			if (_toRemove.Count > 0)
			{
				for (int i = 0; i < _toRemove.Count; i++)
				{
					Remove(_toRemove[i]);
				}

				_toRemove.Clear();
			}

			if (_toAdd.Count > 0)
			{
				for (int i = 0; i < _toAdd.Count; i++)
				{
					Add(_toAdd[i]);
				}

				_toAdd.Clear();
			}

			_stopped = false;
		}

		/// <summary>
		/// Clears only the bound list, like Dispose in the other classes.
		/// </summary>
		public void Dispose()
		{
			_callbacks.Clear();
		}
	}
}
