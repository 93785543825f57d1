/*
 * A price button with a title. It extends SF_BasicPriceButton with Locked, HighlightCTA, Disabled
 * and HighlightCTAPurchasable states and fills currency slots from Price values. Price slot i uses
 * image and text index i+1, leaving index 0 for the background and the title. OnStateChanged
 * colours the price text red in NOT_ENOUGH and black otherwise, and applies the highlight material
 * only in HighlightCTA.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalratix;
using CyneTor.Enum;
using CyneTor.Helper;

namespace CyneTor.Type
{
    public class SF_TitlePriceButton : SF_BasicPriceButton
    {

        [SerializeField]
        private Sprite _lockBackground;

        private Material _highlightMaterial;

        public Material highlightMaterial
        {
            get { return _highlightMaterial; }
            // Applies at once only when already in HighlightCTA; otherwise it takes effect on the
            // next change into that state.
            set { _highlightMaterial = value; if (_currentStateId == (int)StateEnum.HighlightCTA) _imageComponents[0].material = _highlightMaterial;}
        }

        public override void InitButton()
        {
            base.InitButton();
            AddState(new SF_ButtonState((int) StateEnum.Locked, _lockBackground, CustomColorHelper.PUR_WHITE, true));
            AddState(new SF_ButtonState((int) StateEnum.HighlightCTA, _ctaBackground, CustomColorHelper.PUR_WHITE, true));
            // Disabled reuses the lock background and is built with a false flag.
            AddState(new SF_ButtonState((int) StateEnum.Disabled, _lockBackground, CustomColorHelper.PUR_WHITE, false));
            AddState(new SF_ButtonState((int) StateEnum.HighlightCTAPurchasable, _ctaBackground, CustomColorHelper.PUR_WHITE, true));
        }

        public void RefreshTitle(string title)
        {
            // An empty text array skips the title instead of indexing into it.
            if (_textComponents.Length > 0)
                _textComponents[0].text = title;
        }

        public override void RefreshCurrency(Price price)
        {
            // Only the first slot is written; the other slots keep what they last showed.
            _imageComponents[1].sprite = GetCurrencyIcon(price);
            _textComponents[1].text = StringFormatHelper.LargeNumberFormat(price.amount);
        }

        public override void RefreshCurrencies(Price[] prices)
        {
            int i;
            // Example: with three images (one background and two slots) and one price, slot 1 is
            // shown and filled, and the second loop hides slot 2.
            for (i = 0; i < prices.Length; i++)
            {
                _imageComponents[i+1].gameObject.SetActive(true);
                _textComponents[i+1].gameObject.SetActive(true);
                _imageComponents[i+1].sprite = GetCurrencyIcon(prices[i]);
                _textComponents[i+1].text = StringFormatHelper.LargeNumberFormat(prices[i].amount);
            }
            // Continues from where the first loop stopped and hides every remaining slot.
            for (; i < _imageComponents.Length - 1; i++)
            {
                _imageComponents[i+1].gameObject.SetActive(false);
                _textComponents[i+1].gameObject.SetActive(false);
            }
        }

        public void RefreshCost(float cost)
        {
            // Replaces only the first slot's text; its icon is left as it is.
            _textComponents[1].text = StringFormatHelper.LargeNumberFormat(cost);
        }

        protected override void OnStateChanged()
        {
            base.OnStateChanged();
            // The price text colour is reset on every state change: red in NOT_ENOUGH, black in
            // any other state.
            if (_currentStateId == (int)ButtonStateEnum.NOT_ENOUGH)
                _textComponents[1].color = CustomColorHelper.PUR_RED;
            else
                _textComponents[1].color = CustomColorHelper.PUR_BLACK;

            // Only HighlightCTA gets the material; HighlightCTAPurchasable shares its background
            // but not the material.
            if (_currentStateId == (int)StateEnum.HighlightCTA)
                _imageComponents[0].material = _highlightMaterial;
            else
                _imageComponents[0].material = null;
        }
    }
}
