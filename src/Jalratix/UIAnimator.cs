/*
 * Runs a GameObject's show and hide sequences, each built from at most one fade, one move and one
 * scale animation, and raises signals when a sequence starts and ends. Each two-slot array uses
 * index 0 for show and 1 for hide. Initialize keeps the enabled animations, orders them by delay
 * and shifts negative delays. PlayAnimations starts them with OnAnimationEnded as their callback.
 * Once every distinct id has reported, they are stopped and the end signal fires. A hide also
 * deactivates the object.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Jalratix.Enum;
using Signal;

namespace Jalratix
{
	public class UIAnimator : MonoBehaviour, IAnimable
	{
		#region Events
		private Signal.Signal _showStarted = new Signal.Signal();
		private Signal.Signal _hideStarted = new Signal.Signal();
		private Signal.Signal _showEnded = new Signal.Signal();
		private Signal.Signal _hideEnded = new Signal.Signal();

		public Signal.Signal showStarted { get { return this._showStarted; } }
		public Signal.Signal hideStarted { get { return this._hideStarted; } }
		public Signal.Signal showEnded { get { return this._showEnded; } }
		public Signal.Signal hideEnded { get { return this._hideEnded; } }
		#endregion

		[SerializeField]
		private List<FadeAnimation> _fadeInAnimations = new List<FadeAnimation>(1);
		[SerializeField]
		private List<MoveAnimation> _moveInAnimations = new List<MoveAnimation>(1);
		[SerializeField]
		private List<ScaleAnimation> _scaleInAnimations = new List<ScaleAnimation>(1);

		[SerializeField]
		private List<FadeAnimation> _fadeOutAnimations = new List<FadeAnimation>(1);
		[SerializeField]
		private List<MoveAnimation> _moveOutAnimations = new List<MoveAnimation>(1);
		[SerializeField]
		private List<ScaleAnimation> _scaleOutAnimations = new List<ScaleAnimation>(1);

		public List<FadeAnimation> fadeInAnimations { get { return this._fadeInAnimations; } set { this._fadeInAnimations = value; } }
		public List<MoveAnimation> moveInAnimations { get { return this._moveInAnimations; } set { this._moveInAnimations = value; } }
		public List<ScaleAnimation> scaleInAnimations { get { return this._scaleInAnimations; } set { this._scaleInAnimations = value; } }

		public List<FadeAnimation> fadeOutAnimations { get { return this._fadeOutAnimations; } set { this._fadeOutAnimations = value; } }
		public List<MoveAnimation> moveOutAnimations { get { return this._moveOutAnimations; } set { this._moveOutAnimations = value; } }
		public List<ScaleAnimation> scaleOutAnimations { get { return this._scaleOutAnimations; } set { this._scaleOutAnimations = value; } }

		/// <summary>
		/// Indicates if the Out-Animation result should be reversed from the In-Animation.
		/// </summary>
		[SerializeField]
		private bool _isMirrored = true;
		public bool isMirrored { get { return this._isMirrored; } set { this._isMirrored = value; } }

		/// <summary>
		/// Per-phase animations ordered by delay. This stays null until Initialize first runs,
		/// which PlayAnimations checks for.
		/// </summary>
		private List<AbstractAnimationBase>[] _sortedAnimations = new List<AbstractAnimationBase>[2];
		/// <summary>
		/// Ids of each phase's animations that have reported completion. A set is used so a
		/// repeated report is counted once.
		/// </summary>
		private HashSet<string>[] _animationsEnded = new HashSet<string>[2];

		/// <summary>
		/// True while a phase's animations run. It is set only when that phase has at least one
		/// animation.
		/// </summary>
		private bool[] _isAnimationPlaying = new bool[2];

		public void Start()
		{
			Initialize();
			Show();
		}

		public void Reset()
		{
			_fadeInAnimations = new List<FadeAnimation>();
			_moveInAnimations = new List<MoveAnimation>();
			_scaleInAnimations = new List<ScaleAnimation>();

			_fadeOutAnimations = new List<FadeAnimation>();
			_moveOutAnimations = new List<MoveAnimation>();
			_scaleOutAnimations = new List<ScaleAnimation>();
		}

		public void Show()
		{
			_showStarted.Execute();
			PlayAnimations(0);
		}

		public void Hide()
		{
			_hideStarted.Execute();
			PlayAnimations(1);
			// With no out-animations, nothing will call OnAnimationEnded, so the object is
			// deactivated here at once. hideEnded is not raised on this path.
			if(_sortedAnimations[1] == null || _sortedAnimations[1].Count == 0)
				gameObject.SetActive(false);
		}

		/// <summary>
		/// In case we can't wait for the "Show" or "Hide" animation to complete.
		/// Calling this method will stop any playing animation and display the GameObject in its final state (whatever it is).
		/// </summary>
		public void Skip()
		{
			SkipAnimations();
		}

		private void Initialize()
		{
			// Only the first element of each list is used, so a phase holds at most fade, move and
			// scale, in that order. Empty lists give null, and null or disabled entries are
			// skipped below.
			List<List<AbstractAnimationBase>> animations = new List<List<AbstractAnimationBase>>(2)
			{
				new List<AbstractAnimationBase> { _fadeInAnimations.Count > 0 ? _fadeInAnimations[0] : null,
												  _moveInAnimations.Count > 0 ? _moveInAnimations[0] : null,
												  _scaleInAnimations.Count > 0 ? _scaleInAnimations[0] : null },
				new List<AbstractAnimationBase> { _fadeOutAnimations.Count > 0 ? _fadeOutAnimations[0] : null,
												  _moveOutAnimations.Count > 0 ? _moveOutAnimations[0] : null,
												  _scaleOutAnimations.Count > 0 ? _scaleOutAnimations[0] : null }
			};
			for(int i = 0; i < 2; i++)
			{
				if(_sortedAnimations[i] == null)
					_sortedAnimations[i] = new List<AbstractAnimationBase>();
				_sortedAnimations[i].Clear();
				
				if(_animationsEnded[i] == null)
					_animationsEnded[i] = new HashSet<string>();
				_animationsEnded[i].Clear();
                
				if(animations[i].Count > 0)
				{
					for(int j = 0; j < animations[i].Count; j++)
					{
						if(animations[i][j] != null && animations[i][j].isEnabled)
						{

							// Insertion sort by delay. An item goes before the first one with a
							// strictly larger delay, so equal delays keep the fade, move, scale
							// order.
							int index = -1;
							for(int k = 0; k < _sortedAnimations[i].Count; k++)
							{
								if(animations[i][j].delay < _sortedAnimations[i][k].delay)
								{
									index = k;
									break;
								}
							}
							if(index != -1)
								_sortedAnimations[i].Insert(index, animations[i][j]);
							else
								_sortedAnimations[i].Add(animations[i][j]);
						}
					}
					// If the earliest delay is negative, every delay is raised by its size.
					// Example: -0.5, 0, 1 become 0, 0.5, 1.5. This changes the animation objects
					// themselves, so a later Initialize finds no negative delay.
					if(_sortedAnimations[i].Count > 0 && _sortedAnimations[i][0].delay < 0.0f)
					{
						float neg = _sortedAnimations[i][0].delay;
						for(int j = 0; j < _sortedAnimations[i].Count; j++)
							_sortedAnimations[i][j].delay -= neg;
					}
				}
			}
		}

		public void PlayAnimations(int i)
		{
			if (_sortedAnimations[i] == null)
				Initialize(); // Necessary for animations played on "Start".
			
			// A phase already running is left alone, so calling Show twice does not restart it.
			if(!_isAnimationPlaying[i])
			{
				int j = (i == 0) ? 1 : 0;
				if(_isAnimationPlaying[j])
				{
					Debug.LogWarning("Only one kind of animation could be played at a time. " + ((j == 0) ? "In" : "Out") + "-animations are already playing on this GameObject (" + gameObject.name + ")" + Environment.NewLine + "Please check your Animation parameters.");
					// The other phase is stopped first, which restores the values its animations
					// captured.
					for(int k = 0; k < _sortedAnimations[j].Count; k++)
						_sortedAnimations[j][k].Stop(this.gameObject);
					_isAnimationPlaying[j] = false;
				}

				_animationsEnded[i].Clear();
				if(_sortedAnimations[i].Count > 0)
				{
					// With an empty show set, the flag stays false and showEnded is never raised.
					_isAnimationPlaying[i] = true;
					for(int k = 0; k < _sortedAnimations[i].Count; k++)
						_sortedAnimations[i][k].Play(this.gameObject, OnAnimationEnded, i == 1);
				}
			}
		}

		public void StopAnimations(int i)
		{
			if(_isAnimationPlaying[i])
			{
				for(int j = 0; j < _sortedAnimations[i].Count; j++)
					_sortedAnimations[i][j].Stop(this.gameObject);
				_isAnimationPlaying[i] = false;
			}
		}

		public void SkipAnimations()
		{
			// Show takes precedence when both flags are set. With neither set, index 1 is chosen
			// and StopAnimations does nothing.
			int i = (_isAnimationPlaying[0]) ? 0 : 1;
			bool isHiding = (i == 1 && _isAnimationPlaying[1]);
			// Stopping restores the captured values and raises no end signal.
			StopAnimations(i);
			if(isHiding)
				gameObject.SetActive(false);
		}

		public void OnAnimationEnded(String animationId)
		{
			int i = (_isAnimationPlaying[0]) ? 0 : 1;
			// The id must belong to the current phase's set, so a report from the other phase's
			// animations is ignored.
			bool match = (_sortedAnimations[i].Find(anim => anim.animationId.CompareTo(animationId) == 0) != null); // Find if we're truly concerned about that animation...
			if(match)
			{
				if(!_animationsEnded[i].Contains(animationId))
				{
					_animationsEnded[i].Add(animationId);
					if(_sortedAnimations[i].Count == _animationsEnded[i].Count)
					{
						// Stop kills each tween and writes back the value each animation captured
						// before Play. For a move out-animation, the object returns to its
						// starting spot just before it is deactivated.
						for(int j = 0; j < _sortedAnimations[i].Count; j++)
							_sortedAnimations[i][j].Stop(gameObject);
						_isAnimationPlaying[i] = false;
						if(i == 0)
							_showEnded.Execute();
						else
							_hideEnded.Execute();
						if(i == 1)
							gameObject.SetActive(false);
					}
				}
			}
		}
	}
}
