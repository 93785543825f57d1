/*
 * Background view that plays its show and hide through an IAnimable on the same GameObject instead
 * of switching the root directly. The root is deactivated only when hideEnded fires, and that
 * handler unbinds itself, so each Hide binds it exactly once.
 */
using UnityEngine;

namespace Jalratix
{
	public class AnimablePopupBackgroundView : PopupBackgroundView
	{
		#region Public fields

		public IAnimable animable { get { return _animable; } }

		#endregion

		#region Protected fields

		protected IAnimable _animable = null;

		#endregion

		#region MonoBehaviour methods

		override public void Start()
		{
			_animable = GetComponent<IAnimable>();
			base.Start();
		}

		#endregion

		#region PopupBackgroundView methods

		public override void Show()
		{
			_animable.hideEnded.Dispose();
			_root.SetActive(true);
			_animable.Show();
		}

		public override void Hide()
		{
			_animable.hideEnded.Bind(IAnimableHideEndedHandler);
			_animable.Hide();
		}

		public override void Skip()
		{
			_animable.Skip();
		}

		private void IAnimableHideEndedHandler()
		{
			_animable.hideEnded.Unbind(IAnimableHideEndedHandler);
			_root.SetActive(false);
		}

		#endregion
	}
}
