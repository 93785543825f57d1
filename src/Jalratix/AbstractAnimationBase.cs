using System;
using UnityEngine;
using Jalratix.Enum;
using Jalratix.Wrapper;

namespace Jalratix
{
	[Serializable]
	public abstract class AbstractAnimationBase
	{
		/************************************
		  Serializable fields
		*************************************/
		public static readonly string IS_ENABLED_PROPERTY_NAME = "isEnabled";
		public static readonly string DURATION_PROPERTY_NAME = "duration";
		public static readonly string DELAY_PROPERTY_NAME = "delay";
		public static readonly string EASE_TYPE_PROPERTY_NAME = "easeType";
		public static readonly string LOOP_TYPE_PROPERTY_NAME = "loopType";

		/// <summary>
		/// The defaults here must match the values in Reset so that a reset instance equals a
		/// freshly built one.
		/// </summary>
		public bool isEnabled = true;
		public float duration = 1.0f;
		public float delay = 0.0f;
		public EaseType easeType = EaseType.LINEAR;
		public LoopType loopType = LoopType.NONE;

		/// <summary>
		/// Gets or sets the unique identifier of this animation.
		/// </summary>
		/// <value>The animation identifier.</value>
		[HideInInspector]
		public string animationId
		{ get; set; }

		/************************************
		  Protected fields
		*************************************/
		protected Action<string> _onCompleteCallback = null;

		/************************************
		  Public Methods
		*************************************/

		/// <summary>
		/// Returns a new instance of this animation with the same properties.
		/// </summary>
		/// <returns>The clone.</returns>
		public virtual AbstractAnimationBase Clone()
		{ return null; }

		/// <summary>
		/// Mirror this animation by (inverting "Starting" / "Ending" values).
		/// </summary>
		public virtual AbstractAnimationBase Mirror()
		{ return null; }

		/// <summary>
		/// Plays an animation on a target GameObject.
		/// </summary>
		/// <param name="target">Target.</param>
		/// <param name="onCompleteCallback">Called with the animation identifier once the animation is complete.</param>
		/// <param name="isOut">False for In-animation / True for Out-animation.</param>
		public virtual void Play(GameObject target, Action<string> onCompleteCallback, bool isOut = false)
		{ }

		/// <summary>
		/// The tween is stopped by name, which only works because every Play passes animationId as
		/// the iTween "name". Subclasses call this first and then restore the state they saved in
		/// Play.
		/// </summary>
		public virtual void Stop(GameObject target)
		{
			iTween.StopByName(animationId);
		}

		public virtual void Reset()
		{
			isEnabled = true;
			duration = 1.0f;
			delay = 0.0f;
			easeType = EaseType.LINEAR;
			loopType = LoopType.NONE;
		}
	}
}
