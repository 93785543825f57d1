/*
 * Level-up popup with a title, a continue button and a rewards pool widget that callers reach
 * through the rewards property. Initialize makes the button raise onContinue with the popup itself
 * and initializes the rewards widget. SetTitle writes the level after the LEVEL_KEYWORD prefix.
 * Hide runs the base hide and then disposes the onContinue signal.
 */
using Signal;
using Jalratix;
using UnityEngine.UI;
using UnityEngine;
using CyneTor.Widget;
using System.Text;

namespace CyneTor.Type 
{
	public class PlayerLevelUpPopup : AbstractPopupView
	{
		[SerializeField]
		protected Text _titleText;
		[SerializeField]
		protected SF_BasicButton _continueButton;
		[SerializeField]
		protected ItemPoolWidget _rewards;

		protected Signal<PlayerLevelUpPopup> _onContinue = new Signal<PlayerLevelUpPopup>();

		StringBuilder _stringbuilder = new StringBuilder();
		readonly string LEVEL_KEYWORD = "LEVEL ";

		public PlayerLevelUpPopup()
		{
		}
		public Signal<PlayerLevelUpPopup> onContinue
		{
			get
			{
				return _onContinue;
			}
		}

		public ItemPoolWidget rewards
		{
			get
			{
				return _rewards;
			}
		}

		public override void Initialize()
		{
            _continueButton.onClick.AddListener(ClickOnContinueButton);
            _rewards.Init(true, false);
		}

		public void SetTitle(string level)
		{
			// The builder is reused across calls, so it is cleared first. For example, the level
			// text "5" yields "LEVEL 5" rather than being appended to an earlier title.
			_stringbuilder.Length = 0;
			_titleText.text = ((_stringbuilder.Append(LEVEL_KEYWORD)).Append(level)).ToString();
		}

		void ClickOnContinueButton(int value)
		{
            _onContinue.Execute(this);
		}

		public void Destroy()
		{
		}

		public override void Hide()
		{
			base.Hide();
			_onContinue.Dispose();
		}
	}
}
