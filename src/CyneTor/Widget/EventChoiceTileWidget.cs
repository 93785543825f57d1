/*
 * Drives one event card through three looks. A level-locked card gets a lock overlay, a locked
 * enter button and a desaturated background. An announced card shows a countdown in place of the
 * enter button. An unlocked card has an active enter button, a coloured timer and an optional
 * rank. Each state method switches the overlay, timers and background material itself.
 * SetEventChoiceTile fills in the image and the uppercased title and subtitle separately.
 */
using UnityEngine;
using UnityEngine.UI;
using CyneTor.Type;
using CyneTor.Enum;
using CyneTor.Tool;
using CyneTor.Helper;

namespace CyneTor.Widget
{
	public class EventChoiceTileWidget : MonoBehaviour
	{
		public SF_StandardButton enterButton;
		public SF_BasicButton infoButton;

		[SerializeField]
		private Image _background;

		[SerializeField]
		private CustomText _titleText;

		[SerializeField]
		private CustomText _subtitleText;

		[SerializeField]
		private CustomText _timerLeft;

		[SerializeField]
		private CustomText _timerBefore;

		[SerializeField]
		private CustomText _infoText;

		[SerializeField]
		private CustomText _rankText;

		[SerializeField]
		private CustomText _lockedText;

		[SerializeField]
		private GameObject _lockedBackground;

		[SerializeField]
		private Material _desaturatedMaterial;

		public void SetEventChoiceTile(Sprite background, EventConfig eventConfig)
		{

			// With no sprite, the background is tinted black and its current sprite is left in
			// place.
			if(background == null)
			{
				_background.color = CustomColorHelper.PUR_BLACK;
			}
			else
			{
				_background.sprite = background;
			}

			_titleText.text = eventConfig.inGameTitle.ToUpper();
			_subtitleText.text = eventConfig.inGameSubtitle.ToUpper();
		}

		public void LockLevelRequirement(string lockedText)
		{
			_lockedBackground.SetActive(true);
			_lockedText.gameObject.SetActive(true);
			
			_lockedText.text = lockedText.ToUpper();
			// The info text goes first among its siblings here, while LockAnnounced moves it last.
			// Sibling order sets its layout position and draw order.
			_infoText.transform.SetAsFirstSibling();
			enterButton.ChangeState((int)SF_StandardButton.UI_STATE.LOCK);

			// Stays until UnlockLevelRequirement or RefreshUnlocked clears the material.
			_background.material = _desaturatedMaterial;
		}

		/// <summary>
		/// Restores only the background material. The lock overlay and locked text stay active
		/// until RefreshUnlocked hides the overlay.
		/// </summary>
		public void UnlockLevelRequirement()
		{
			_background.material = null;
		}

		public void LockAnnounced(string timer, string infoText)
		{
			_lockedBackground.SetActive(true);
			_lockedText.gameObject.SetActive(false);
			// The enter button and running timer are hidden so that only the countdown in
			// _timerBefore is visible.
			enterButton.gameObject.SetActive(false);
			_timerLeft.gameObject.SetActive(false);
			
			_infoText.text = infoText.ToUpper();
			_infoText.transform.SetAsLastSibling();
			_timerBefore.gameObject.SetActive(true);
			_timerBefore.text = timer;
	
			_background.material = _desaturatedMaterial;
		}

		/// <summary>
		/// Writes both timer texts, so the caller does not need to know whether the tile is
		/// announced or unlocked.
		/// </summary>
		public void RefreshTimer(string timer)
		{
			_timerBefore.text = timer;
			_timerLeft.text = timer;
		}

		public void RefreshUnlocked(string timer, string infoText, Color timerColor, Color infoColor, int rank = 0)
		{
			_lockedBackground.SetActive(false);
			enterButton.gameObject.SetActive(true);
			_timerLeft.gameObject.SetActive(true);
			_timerBefore.gameObject.SetActive(false);

			enterButton.gameObject.SetActive(true);
			enterButton.ChangeState((int)SF_StandardButton.UI_STATE.ACTIVATE);
			_timerLeft.gameObject.SetActive(true);
			_timerLeft.text = timer;
			_timerLeft.color = timerColor;
		
			_infoText.text = infoText.ToUpper();
			_infoText.color = infoColor;

			// Rank 0 means no rank. For rank 3 the rank text shows RANK_PREFIX followed by "3",
			// and the info text moves to the left to make room for it.
			if(rank != 0)
			{
				_infoText.alignment = TextAnchor.MiddleLeft;
				_rankText.gameObject.SetActive(true);
				_rankText.text = KeywordHelper.RANK_PREFIX + rank.ToString();
			}
			else
			{
				_infoText.alignment = TextAnchor.MiddleCenter;
				_rankText.gameObject.SetActive(false);
			}

			_background.material = null;
		}
	}
}
