/*
 * A base component for UI animation clips. It holds a start delay, a duration and two events. Its
 * play, pause and skip methods do nothing until a subclass overrides them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace CyneTor.Tool 
{
    [System.Serializable]
    public class AbstractUIAnimationClip : MonoBehaviour
    {
		/// <summary>
		/// HideInInspector keeps these public fields out of the Inspector, but Unity still
		/// serializes them.
		/// </summary>
		[HideInInspector]
		public float delay = 0f;
		[HideInInspector]
		public float duration = 1f;

		[HideInInspector]
		public UnityEvent onStartForward = new UnityEvent();

		[HideInInspector]
		public UnityEvent onFinishedForward = new UnityEvent();

		public virtual void PlayForward(bool withReset)
		{

		}
		
		public virtual void PlayBackward(bool withReset)
		{

		}

		public virtual void Pause(bool pause)
		{

		}

		public virtual void Skip()
		{

		}

	}
}
