/*
 * Drives a popup's appearance through an IAnimable component on the same GameObject, and shows,
 * hides or skips the popup's background view with it. Show activates the root and starts the
 * animation. A showEnded handler unbinds itself, raises the view's own showEnded and reports this
 * popup as current through PopupManager. Hide binds a similar one-shot handler that deactivates
 * the root only once the hide animation has finished.
 */
using UnityEngine;

namespace Jalratix
{
	public abstract class AbstractAnimablePopupView : AbstractPopupView
	{
		#region Members

		protected IAnimable _animable = null;

		#endregion

		#region public properties

		public IAnimable animable { get { return _animable; } }

		#endregion

		#region MonoBehaviour methods

		protected override void Start()
		{
			_animable = GetComponent<IAnimable>();
			if (_animable == null)
				Debug.LogError("Missing IAnimable component on " + gameObject.name);
			base.Start();
		}

		#endregion

		#region AbstractPopupView methods

		public override void Show(PopupSequence sequence)
		{
			PopupManager.instance.GetBackgroundView(_backgroundId).Show();
			_currentSequence = sequence;
			_showStarted.Execute(this);
			_root.SetActive(true);
			// The handler is bound before the animation starts, so an IAnimable that finishes
			// within Show itself, such as PopupInanimate, still reaches it.
			_animable.showEnded.Bind(IAnimableShowEndedHandler);
			_animable.Show();
		}

		public override void Hide()
		{
			PopupManager.instance.GetBackgroundView(_backgroundId).Hide();
			_animable.hideEnded.Bind(IAnimableHideEndedHandler);
			_animable.Hide();
		}

		public override void Skip()
		{
			PopupManager.instance.GetBackgroundView(_backgroundId).Skip();
			_animable.Skip();
		}

		#endregion

		#region IAnimable handlers

		private void IAnimableShowEndedHandler()
		{
			_animable.showEnded.Unbind(IAnimableShowEndedHandler);
			_showEnded.Execute(this);
			PopupManager.instance.currentPopupChanged.Execute(this);
		}

		private void IAnimableHideEndedHandler()
		{
			_root.SetActive(false);
			_animable.hideEnded.Unbind(IAnimableHideEndedHandler);
			_hideEnded.Execute(this);
		}

		#endregion
	}
}
