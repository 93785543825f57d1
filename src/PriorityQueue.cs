/*
 * Keeps elements ordered highest priority first, sorting lazily: Enqueue marks the list unsorted,
 * and Peek or Dequeue sort it while that mark is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PriorityQueue<T> where T: IPriorityElement
{
	List <T> _queue = new List<T> ();
	bool _dirty = false;

	public void Enqueue(T element) {
		_queue.Add (element);
		_dirty = true;
	}

	public T Peek() {
		if (_dirty) {
			_queue.Sort (CompareByPriority);
		}
		// An empty queue throws ArgumentOutOfRangeException here.
		return _queue [0];
	}

	// Removes and returns the element with the highest priority
	public T Dequeue() {
		if (_dirty) {
			_queue.Sort(CompareByPriority);
		}
		T elem = _queue [0];
		_queue.RemoveAt (0);
		return elem;
	}

	public int Count {
		get {
			return _queue.Count;
		}
	}

	public void Clear() {
		_queue.Clear ();
	}

	public void ForceSort() {
		_dirty = false;
		_queue.Sort (CompareByPriority);
	}

	private static int CompareByPriority(T x, T y) {
		// Reversed arguments sort descending, so priorities 1 and 5 become 5, 1.
		return y.priority.CompareTo (x.priority);
	}
}
