/*
 * Concrete state button with three built-in states made from its default sprite, color and audio.
 * Normal is the plain state, pressed uses a grey tint, and disabled uses grey at half alpha and
 * blocks input. Pointer presses switch between pressed and normal. While an IAnimable found on the
 * object or its children plays a show or hide, the button refuses input. Awake also registers the
 * button with ButtonManager, so its clicks reach the shared buttonClicked signal.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Jalratix
{
	[ExecuteInEditMode]
	[AddComponentMenu("Rennefen/UI/StandardButton")]
	public sealed class StandardButton : AbstractStateButton
	{
		#region Enums

		public enum ButtonStateEnum
		{
			NORMAL = 0,
			PRESSED,
			DISABLED
		}

		#endregion

		#region Variables

		private IAnimable _animator = null;
		private bool _isCurrentlyAnimated = false;

		#endregion

		#region MonoBehaviour methods

		protected override void Awake()
		{
			base.Awake();

			ButtonManager.instance.RegisterButton(this);

			_animator = GetComponent<IAnimable>();
			if (_animator == null)
				_animator = GetComponentInChildren<IAnimable>(true);
			if (_animator != null)
			{
				_animator.showStarted.Bind(OnAnimationStarted);
				_animator.showEnded.Bind(OnAnimationEnded);
				_animator.hideStarted.Bind(OnAnimationStarted);
				_animator.hideEnded.Bind(OnAnimationEnded);
			}

			// The first AddState makes NORMAL current. If ChangeState was called earlier with
			// PRESSED or DISABLED, that state becomes current instead when it is added.
			InitStates();
		}

		private void Destroy()
		{
			if (_animator != null)
			{
				if (_animator.showStarted.HasCallback(OnAnimationStarted))
					_animator.showStarted.Unbind(OnAnimationStarted);
				if (_animator.showEnded.HasCallback(OnAnimationEnded))
					_animator.showEnded.Unbind(OnAnimationEnded);
				if (_animator.hideStarted.HasCallback(OnAnimationStarted))
					_animator.hideStarted.Unbind(OnAnimationStarted);
				if (_animator.hideEnded.HasCallback(OnAnimationEnded))
					_animator.hideEnded.Unbind(OnAnimationEnded);
			}
		}

		#endregion

		#region AbstractStateButton methods

		public void InitStates()
		{
			AddState(new StandardButtonState((int)ButtonStateEnum.NORMAL, true, string.Empty, defaultSprite, defaultColor, defaultAudio));
			// 200/255 is about 0.78, a light grey multiplied onto the image; 255/255 keeps it
			// fully opaque.
			AddState(new StandardButtonState((int)ButtonStateEnum.PRESSED, true, string.Empty, defaultSprite, new Color(200f / 255f, 200f / 255f, 200f / 255f, 255f / 255f), defaultAudio));
			AddState(new StandardButtonState((int)ButtonStateEnum.DISABLED, false, string.Empty, defaultSprite, new Color(200f / 255f, 200f / 255f, 200f / 255f, 0.5f), defaultAudio));
		}

		/// <summary>
		/// Animation methods.
		/// </summary>
		private void OnAnimationStarted()
		{
			_isCurrentlyAnimated = true;
		}

		private void OnAnimationEnded()
		{
			_isCurrentlyAnimated = false;
		}

		protected override void Press(bool isPressed)
		{
			base.Press(isPressed);

			// Releasing or leaving the button returns it to NORMAL. ChangeState ignores a switch
			// to the current state, so repeated Press(true) calls don't reapply the visuals.
			ChangeState(isPressed ? (int)ButtonStateEnum.PRESSED : (int)ButtonStateEnum.NORMAL);
		}

		#endregion

		#region Conditions for interactable

		/// <summary>
		/// If the button is interactable.
		/// </summary>
		/// <returns></returns>
		public override bool IsInteractable()
		{
			// Any running show or hide blocks clicks and presses whatever the current state is.
			return !_isCurrentlyAnimated && base.IsInteractable();
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Update the first text child's message on the button to [text] with default state.
		/// </summary>
		/// <param name="text">Text which will be displayed in the button.</param>
		public void SetText(string text)
		{
			// Only the first Text found among the children, inactive ones included, is changed;
			// with no Text children the call does nothing.
			if (_textComponents.Length != 0)
				_textComponents[0].text = text;
		}

		#endregion
	}
}
