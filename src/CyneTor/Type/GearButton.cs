/*
 * Shows a gear slot whose background, height and highlight depend on one of six states, and
 * carries an icon plus the item id it represents. InitButton records the current size and
 * registers the states. OnStateChanged then resizes the button and applies or clears the highlight
 * material. RefreshIcon fills image slot 1 and stores the id that GetItemId returns.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalratix;
using CyneTor.Helper;
using CyneTor.Type;
using CyneTor.Enum;

namespace CyneTor.Type
{
	public class GearButton : SF_IndiceButton, IItemId
	{
		public enum GearButtonStateEnum
		{
			LOCK = 0,
			FIND = 1,
			CAN_EQUIP = 2,
			OWNED_BUT_LOCK = 3,
			EQUIPED = 4,
			CAN_UPGRADE = 5
		}
		
		[SerializeField]
		private int _smallHeight = 54;

		[SerializeField]
		private int _bigHeight = 57;

		[SerializeField]
		private Sprite _normalBackground = null;
		[SerializeField]
		private Sprite _findBackground = null;
		[SerializeField]
		private Sprite _ctaBackground = null;

		/// <summary>
		/// The width comes from the RectTransform in InitButton. Only the height is replaced on
		/// state changes.
		/// </summary>
		private Vector2 _newSize = Vector2.one;

		private uint _itemId;

		private Material _highlightMaterial;
		/// <summary>
		/// If the button is already in CAN_EQUIP, the setter applies the material at once.
		/// Otherwise the material waits until OnStateChanged enters that state.
		/// </summary>
		public Material highlightMaterial { get { return _highlightMaterial; } set { _highlightMaterial = value; if(_currentStateId == (int)GearButtonStateEnum.CAN_EQUIP) _imageComponents[0].material = _highlightMaterial; } }

		public override void InitButton()
		{
			base.InitButton();
			_newSize = this.GetComponent<RectTransform>().sizeDelta;
			// LOCK and OWNED_BUT_LOCK are registered as non-interactable. The other four states
			// accept clicks.
			AddState(new SF_ButtonState((int)GearButtonStateEnum.LOCK, _normalBackground, CustomColorHelper.PUR_BLACK, false));
			AddState(new SF_ButtonState((int)GearButtonStateEnum.FIND, _findBackground, CustomColorHelper.PUR_WHITE, true));
			AddState(new SF_ButtonState((int)GearButtonStateEnum.CAN_EQUIP, _ctaBackground, CustomColorHelper.PUR_WHITE, true));
			AddState(new SF_ButtonState((int)GearButtonStateEnum.OWNED_BUT_LOCK, _normalBackground, CustomColorHelper.PUR_BLACK, false));
			AddState(new SF_ButtonState((int)GearButtonStateEnum.EQUIPED, _normalBackground, CustomColorHelper.PUR_BLACK, true));
			AddState(new SF_ButtonState((int)GearButtonStateEnum.CAN_UPGRADE, _normalBackground, CustomColorHelper.PUR_BLACK, true));
		}

		protected override void OnStateChanged()
		{
			base.OnStateChanged();
			// FIND and CAN_EQUIP use the taller height (57 by default). Every other state uses 54.
			if(_currentStateId == (int)GearButtonStateEnum.FIND || _currentStateId == (int)GearButtonStateEnum.CAN_EQUIP)
			{
				_newSize.y = _bigHeight;
			}
			else
			{
				_newSize.y = _smallHeight;
			}

			// The material is cleared outside CAN_EQUIP so the highlight does not linger after
			// leaving that state.
			if(_currentStateId == (int)GearButtonStateEnum.CAN_EQUIP)
				_imageComponents[0].material = _highlightMaterial;
			else
				_imageComponents[0].material = null;

			this.GetComponent<RectTransform>().sizeDelta = _newSize;
		}

		/// <summary>
		/// If itemId is omitted, the stored id resets to 0.
		/// </summary>
		public void RefreshIcon(Sprite icon, Color iconColor, uint itemId = 0)
		{
			_imageComponents[1].sprite = icon;
			_imageComponents[1].color = iconColor;
			_itemId = itemId;
		}

		public uint GetItemId()
		{
			return _itemId;
		}
	}
}
