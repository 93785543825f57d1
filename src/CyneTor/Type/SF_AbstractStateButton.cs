/*
 * Extends AbstractStateButton with behavior for SF_ButtonState states. AddState fills in a default
 * sprite and color where a state lacks them. The SetState overloads attach a per-state callback,
 * title or icon. Click notifies _onClick and then the current state's callback. Press dims the
 * background while it is held.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Jalratix;
using System;
using CyneTor.Type;
using CyneTor.Enum;

namespace CyneTor.Type
{
	public abstract class SF_AbstractStateButton : AbstractStateButton
	{
		// state ids of the SF buttons, the ButtonStateEnum values
		public enum StateEnum
		{
			Enabled = ButtonStateEnum.NORMAL,
			Locked = ButtonStateEnum.LOCK,
			Disabled = ButtonStateEnum.DISABLED,
			CTA = ButtonStateEnum.CALL_TO_ACTION,
			Selected = ButtonStateEnum.SELECTED,
			Activated = ButtonStateEnum.COMPLETED,
			Cooldown = ButtonStateEnum.COOLDOWN,
			Soon = ButtonStateEnum.SOON,
			HighlightCTA = ButtonStateEnum.HIGHLIGHT,
			HighlightCTAPurchasable = ButtonStateEnum.REFRESH,
			BadAction = ButtonStateEnum.BAD_ACTION,
			ENABLED = Enabled,
			DISABLED = Disabled,
			AVAILABLE = CTA
		}

		public enum UI_STATE
		{
			STANDARD = StateEnum.Enabled,
			LOCK = StateEnum.Locked,
			ACTIVATE = StateEnum.CTA
		}

		protected SF_AbstractStateButton()
		{
		}

		public virtual void InitButton()
		{
		}

		public int currentStateId { get { return _currentStateId; } }

		/// <summary>
		/// Any state that is not an SF_ButtonState is rejected with false and never reaches the
		/// base collection. A state built without a Color takes defaultColor.
		/// </summary>
		public bool AddState(IButtonState state)
		{
			SF_ButtonState buttonState = (state as SF_ButtonState);

			if(buttonState != null)
			{
				if(buttonState.sprite == null)
				{
					buttonState.sprite = defaultSprite;
				}
				if(buttonState.colorUndefined)
				{
					buttonState.color = defaultColor;
				}

				return base.AddState(buttonState);
			}

			return false;
		}

		/// <summary>
		/// Only the callback is stored; nothing is redrawn.
		/// </summary>
		public void SetState(int stateID, Action<int> callback)
		{
			(_states[stateID] as SF_ButtonState).callback = callback;
		}

		public void SetState(int stateID, string title, Action<int> callback = null)
		{
			SetState(stateID, callback);
			(_states[stateID] as SF_ButtonState).title = title;
			// The button is redrawn only when the edited state is the current one. Other states
			// show the new title once they become current.
			if(stateID == _currentStateId)
			{
				OnStateChanged();
			}
		}

		public void SetState(int stateID, Sprite icon, Action<int> callback)
		{
			SetState(stateID, callback);
			// The icon is written straight to image slot 1, whichever state is current.
			_imageComponents[1].sprite = icon;
		}

		protected override void Click()
		{
			// _onClick fires before the state's callback, and both receive the current state id.
			_onClick.Invoke(_currentStateId);
			SF_ButtonState state = _states[_currentStateId] as SF_ButtonState;
			if(state != null && state.callback != null)
			{
				state.callback.Invoke(_currentStateId);
			}
		}

		protected override void Press(bool isPressed)
		{
			base.Press(isPressed);

			if(isPressed)
			{
				// Only the alpha is lowered while held. On release the full state color, including
				// its alpha, is restored.
				Color pressedColor = _imageComponents[0].color;
				pressedColor.a = GameplayConfig.ALPHA_LEVEL_LOCKED;
				_imageComponents[0].color = pressedColor;
			}
			else
			{
				_imageComponents[0].color = ((SF_ButtonState)_states[_currentStateId]).color;
			}
		}
	}
}
