/*
 * Currency display with an optional icon, a large-number amount, and an optional cap that turns
 * the amount blue when reached.
 */
using CyneTor.Helper;
using CyneTor.Tool;
using UnityEngine;
using UnityEngine.UI;

namespace CyneTor.Widget
{
    public class CurrencyWidget : MonoBehaviour
    {
        [SerializeField] private Image _currencyIcon;
        [SerializeField] private CustomText _currencyAmount;
        [SerializeField] private CustomText _currencyCap;

        /// <summary>
        /// A null icon hides the icon object. The default cap of int.MaxValue means no cap is
        /// shown.
        /// </summary>
        public void SetCurrencyTile(Sprite icon, int amount, int cap = int.MaxValue)
        {
            _currencyIcon.gameObject.SetActive(icon != null);
            _currencyIcon.sprite = icon;
            UpdateCurrencyAmount(amount, cap);
        }

        public void UpdateCurrencyAmount(int amount, int cap)
        {
            _currencyAmount.text = StringFormatHelper.LargeNumberFormat(amount);

            // With a cap, amount 500 and cap 500 turn blue, while 499 stays white.
            if (cap != int.MaxValue)
            {
                _currencyCap.gameObject.SetActive(true);
                _currencyCap.text = KeywordHelper.SEPARATOR + StringFormatHelper.LargeNumberFormat(cap);
                if (amount >= cap)
                    _currencyAmount.color = CustomColorHelper.ACTIVE_BLUE;
                else
                    _currencyAmount.color = CustomColorHelper.PUR_WHITE;
            }
            else
            {
                _currencyCap.gameObject.SetActive(false);
                _currencyAmount.color = CustomColorHelper.PUR_WHITE;
            }
        }
    }
}
