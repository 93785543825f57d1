/*
 * Lazily created singleton that keeps every button registered with it and relays each one's
 * onClick to a single buttonClicked signal carrying the button. ActivateButtons switches all of
 * them interactable or not at once.
 */
using UnityEngine;
using UnityEngine.UI;
using Signal;
using System.Collections.Generic;

namespace Jalratix
{
	public class ButtonManager
	{
		#region Variables

		private static ButtonManager _instance = null;
		private List<AbstractButton> _buttons = new List<AbstractButton>();
		private Signal<AbstractButton> _buttonClicked = new Signal<AbstractButton>();

		#endregion

		#region Public properties

		public static ButtonManager instance
		{
			get
			{
				if (_instance == null) _instance = new ButtonManager();
				return _instance;
			}
		}

		/// <summary>
		/// Button which has been clicked.
		/// </summary>
		public Signal<AbstractButton> buttonClicked
		{
			get
			{
				return _buttonClicked;
			}
		}

		#endregion

		#region Public methods

		public void RegisterButton(AbstractButton button)
		{
			if (button != null)
			{
				_buttons.Add(button);
				// The int click argument, a state id or -1, is dropped; listeners receive the
				// button itself.
				button.onClick.AddListener(delegate(int a)
				{
					_buttonClicked.Execute(button);
				});
			}
		}

		public void ActivateButtons(bool active)
		{
			for (int i = 0; i < _buttons.Count; ++i)
				_buttons[i].interactable = active;
		}

		#endregion
	}
}
