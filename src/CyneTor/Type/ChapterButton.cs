/*
 * Drives a chapter-select button through six visual states, three for normal mode and three for
 * hard mode, each with a selected and a locked variant. InitButton must run before any state
 * change. It records the button's starting size, registers every state and seeds the size tween's
 * start point. OnStateChanged then reads the current state: it grows the button for selected
 * states, shrinks it back for normal states, scales the label, and shows either the lock icon or
 * the chapter number. RefreshTextColor can later repaint the label on top of the state's own text
 * color.
 */
using UnityEngine;
using UnityEngine.UI;
using CyneTor.Helper;
using CyneTor.Tool;

namespace CyneTor.Type
{
	public class ChapterButton : SF_IndiceButton
	{
		public enum ChapterButtonStateEnum
		{
			NORMAL_NORMAL,
			NORMAL_SELECTED,
			NORMAL_LOCK,

			HARD_NORMAL,
			HARD_SELECTED,
			HARD_LOCK,

			/// <summary>
			/// The aliases reuse the values 0 to 5, so for example ACTIVATE and NORMAL_SELECTED are
			/// the same state id (1), and LOCK_HARD and HARD_LOCK are both 5.
			/// </summary>
			NEUTRAL = NORMAL_NORMAL,
			ACTIVATE = NORMAL_SELECTED,
			LOCK = NORMAL_LOCK,
			NEUTRAL_HARD = HARD_NORMAL,
			ACTIVATE_HARD = HARD_SELECTED,
			LOCK_HARD = HARD_LOCK
		}

		[SerializeField]
		private CustomText _chapterNumber = null;

		[SerializeField]
		private Image _lockIcon = null;

		[SerializeField]
		private Sprite _normalBackground = null;
		[SerializeField]
		private Sprite _selectedBackground = null;

		[SerializeField]
		private TweenSizeDelta _tweenSize = null;

		/// <summary>
		/// Captured once in InitButton. Both ends of the size tween are derived from it, so reading
		/// it later would compound an already enlarged size.
		/// </summary>
		private Vector2 _originalSize = Vector2.zero;

		public override void InitButton()
		{
			base.InitButton();

			_originalSize = this.GetComponent<RectTransform>().sizeDelta;

			// Factors for the selected states. For example, a 200×108 button tweens to 250×140,
			// because 200×1.25 = 250 and 108×1.2963 ≈ 140.
			Vector2 selectedScale = new Vector2(1.25F, 1.2963F);

			// NORMAL
			AddState(new SF_ChapterButtonState(
				(int)ChapterButtonStateEnum.NORMAL_NORMAL,
				false,
				Vector2.one,
				_normalBackground, CustomColorHelper.TURQUOISE, CustomColorHelper.CLEAR_BLUE, true));
			// The trailing arguments are sorted by type in the state constructors. The sprite
			// becomes the background. The first Color becomes the background color and the second
			// becomes secondColor, used for the label or the lock icon. The bool sets
			// isInteractable, so here only the two unselected, unlocked states accept clicks.
			AddState(new SF_ChapterButtonState(
				(int)ChapterButtonStateEnum.NORMAL_SELECTED,
				false,
				selectedScale,
				_selectedBackground, CustomColorHelper.CLEAR_BLUE, CustomColorHelper.PUR_BLACK, false));
			// useIcon is true for both lock states. OnStateChanged therefore swaps the chapter
			// number for the lock icon, and the state tints the icon instead of the text.
			AddState(new SF_ChapterButtonState(
				(int)ChapterButtonStateEnum.NORMAL_LOCK,
				true,
				Vector2.one,
				_normalBackground, CustomColorHelper.TILE_NORMAL, CustomColorHelper.DISABLE_GREY, false));

			// HARD
			AddState(new SF_ChapterButtonState(
				(int)ChapterButtonStateEnum.HARD_NORMAL,
				false,
				Vector2.one,
				_normalBackground, CustomColorHelper.DARK_RED, CustomColorHelper.PUR_WHITE, true));
			AddState(new SF_ChapterButtonState(
				(int)ChapterButtonStateEnum.HARD_SELECTED,
				false,
				selectedScale,
				_selectedBackground, CustomColorHelper.PUR_RED, CustomColorHelper.PUR_BLACK, false));
			AddState(new SF_ChapterButtonState(
				(int)ChapterButtonStateEnum.HARD_LOCK,
				true,
				Vector2.one,
				_normalBackground, CustomColorHelper.TILE_NORMAL, CustomColorHelper.DISABLE_GREY, false));

			// Only the tween's end point changes per state. Playing backward therefore returns to
			// this captured size.
			_tweenSize.from = _originalSize;
		}

		public void SetChapterNumber(string chapterNumber)
		{
			// Text slot 0 is treated as the chapter label.
			_textComponents[0].text = chapterNumber;
		}

		public void RefreshTextColor(bool isChapterComplete)
		{
			if(isChapterComplete)
			{
				_textComponents[0].color = CustomColorHelper.SUN_YELLOW;
			}
			else
			{
				// When the chapter is not complete, the label falls back to the current state's
				// secondColor.
				_textComponents[0].color = (_states[_currentStateId] as SF_ChapterButtonState).secondColor;
			}
		}

		protected override void OnStateChanged()
		{
			base.OnStateChanged();

			SF_ChapterButtonState state = (_states[_currentStateId] as SF_ChapterButtonState);

			// Selected states tween to the scaled size, and normal states reverse to the original.
			// Lock states start no tween, so the button keeps whatever size it had.
			if(state.stateId == ((int)ChapterButtonStateEnum.NORMAL_SELECTED) || state.stateId == ((int)ChapterButtonStateEnum.HARD_SELECTED))
			{
				_tweenSize.to = new Vector2(_originalSize.x * state.size.x, _originalSize.y * state.size.y);
				_tweenSize.PlayForward();
			}
			else if(state.stateId == ((int)ChapterButtonStateEnum.NORMAL_NORMAL) || state.stateId == ((int)ChapterButtonStateEnum.HARD_NORMAL))
			{
				_tweenSize.PlayBackward();
			}

			// The label is scaled by the state's height factor only: 1.2963 when selected, 1
			// otherwise.
			_textComponents[0].transform.localScale = Vector2.one * state.size.y;

			// Exactly one of the icon and the number stays visible.
			_lockIcon.gameObject.SetActive(state.useIcon);
			_chapterNumber.gameObject.SetActive(!state.useIcon);
		}
	}
}
