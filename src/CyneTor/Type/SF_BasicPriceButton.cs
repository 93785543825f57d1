/*
 * Adds currency display to a state button. InitButton registers three states. The refresh methods
 * map each Price's item id to a currency sprite and write its amount as text. RefreshCurrency
 * fills the named single-price slots, while RefreshCurrencies fills consecutive slots.
 */
using UnityEngine;
using UnityEngine.UI;
using CyneTor.Helper;
using CyneTor.Enum;
using CyneTor.Type;

namespace CyneTor.Type
{
	public class SF_BasicPriceButton : SF_AbstractStateButton
	{
		[Header("Curency icons")]
		[SerializeField]
		private Sprite _softCurrencyIcon = null;
		[SerializeField]
		private Sprite _hardCurrencyIcon = null;
		[SerializeField]
		private Sprite _simulationCurrencyIcon = null;
		[SerializeField]
		private Sprite _energyIcon = null;
		[SerializeField]
		private Sprite _eventKeyIcon001 = null;
		[SerializeField]
		private Sprite _eventKeyIcon002 = null;

		[Header("Backgrounds")]
		[SerializeField]
		protected Sprite _normalBackground = null;
		[SerializeField]
		protected Sprite _ctaBackground = null;

		public SF_BasicPriceButton()
		{
		}

		public override void InitButton()
		{
			base.InitButton();

			// Arguments are sorted by type: background sprite, color, and a bool for
			// isInteractable. All three states are interactable, and DISABLE shares the CTA
			// background.
			AddState(new SF_ButtonState((int)BasicPriceButtonEnum.BASIC, _normalBackground, CustomColorHelper.PUR_WHITE, true));
			AddState(new SF_ButtonState((int)BasicPriceButtonEnum.DISABLE, _ctaBackground, CustomColorHelper.PUR_WHITE, true));
			AddState(new SF_ButtonState((int)BasicPriceButtonEnum.CTA, _ctaBackground, CustomColorHelper.PUR_WHITE, true));
		}

		public virtual void RefreshCurrency(Price price)
		{
			_imageComponents[(int)BasicPriceImageIndiceEnum.CURRENCY_ICON_ONE].sprite = GetCurrencyIcon(price);
			_textComponents[(int)BasicPriceTextIndiceEnum.COST_ONE].text = price.amount.ToString();
		}

		public virtual void RefreshCurrencies(Price[] prices)
		{
			// Price i goes to image i+1 and text i. For example, two prices fill images 1–2 and
			// texts 0–1, so the component arrays must be long enough for the price count.
			for(int i = 0; i < prices.Length; ++i)
			{
				_imageComponents[i + 1].sprite = GetCurrencyIcon(prices[i]);
				_textComponents[i].text = prices[i].amount.ToString();
			}
		}

		/// <summary>
		/// Ids are checked in order. Any id not listed falls back to the soft-currency icon.
		/// </summary>
		protected Sprite GetCurrencyIcon(Price price)
		{
			if(price.itemId == ItemIdHelper.SOFT_CURRENCY_ID)
			{
				return _softCurrencyIcon;
			}
			else if(price.itemId == ItemIdHelper.HARD_CURRENCY_ID)
			{
				return _hardCurrencyIcon;
			}
			else if(price.itemId == ItemIdHelper.ENERGY_ID)
			{
				return _energyIcon;
			}
			else if(price.itemId == ItemIdHelper.SIMULATE_CURRENCY_ID)
			{
				return _simulationCurrencyIcon;
			}
			else if(price.itemId == ItemIdHelper.RED_KEY_ID)
			{
				return _eventKeyIcon001;
			}
			else if(price.itemId == ItemIdHelper.BLUE_KEY_ID)
			{
				return _eventKeyIcon002;
			}

			return _softCurrencyIcon;
		}
	}
}
