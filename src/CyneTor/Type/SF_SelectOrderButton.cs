/*
 * An order slot button that swaps between two content objects: the order image when Enabled and
 * the add image when Locked. Each state keeps its content GameObject as parent. AddState hides
 * that object when the state is registered. OnStateChanged hides the previously shown object and
 * shows the current state's, so only one is active at a time. Pressing dims the background alpha
 * until release.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalratix;
using CyneTor.Helper;
using CyneTor.Tool;

namespace CyneTor.Type
{
    public class SF_SelectOrderButton : SF_IndiceButton
    {
        [SerializeField]
        private Sprite _normalBackground;
        [SerializeField]
        private Sprite _emptyBackground;
        [SerializeField]
        private Image _orderImage;
        [SerializeField]
        private Image _addImage;

        /// <summary>
        /// The content object shown now; it is hidden again on the next state change.
        /// </summary>
        private GameObject _currentContentActive;

        public override void InitButton()
        {
            // Starts as the order image so that the first OnStateChanged hides it before showing
            // the new state's content.
            _currentContentActive = _orderImage.gameObject;

            AddState(new SF_SwapContentButtonState((int) StateEnum.Enabled, _normalBackground, CustomColorHelper.PUR_WHITE, _orderImage.gameObject, true));
            AddState(new SF_SwapContentButtonState((int) StateEnum.Locked, _emptyBackground, CustomColorHelper.TURQUOISE, _addImage.gameObject, true));

            // These tints go straight onto the content images and the add image's CustomText
            // child, not through the states.
            _orderImage.color = CustomColorHelper.PUR_BLACK;
            _addImage.color = CustomColorHelper.CLEAR_BLUE;
            _addImage.GetComponentInChildren<CustomText>(true).color = CustomColorHelper.CLEAR_BLUE;
        }

        public bool AddState(IButtonState state)
        {
            var s = state as SF_SwapContentButtonState;
            if (s != null)
            {
                if (s.sprite ==null)
                    s.sprite = defaultSprite;
                if (s.colorUndefined)
                    s.color = defaultColor;

                // Each state's content starts hidden; only OnStateChanged turns one back on.
                s.parent.SetActive(false);
                base.AddState(s);
            }
            return false;
        }

        public void RefreshIcon(Sprite icon)
        {
            // Index 1 is the second Image in the cached array; index 0 is the one Press and the
            // states recolour.
            _imageComponents[1].sprite = icon;
        }

        public void RefreshText(string orderTitle)
        {
            _textComponents[0].text = orderTitle;
        }

        protected override void OnStateChanged()
        {
            if (_states.ContainsKey(_currentStateId))
                ((_states[_currentStateId] as SF_SwapContentButtonState)).Update(ref _textComponents, ref _imageComponents, ref _audio);

            if (_currentContentActive != null)
                _currentContentActive.SetActive(false);
            // Example: going from Enabled to Locked deactivates the order image object and
            // activates the add image object.
            _currentContentActive = (_states[_currentStateId] as SF_SwapContentButtonState).parent;
            _currentContentActive.SetActive(true);
        }

        protected override void Press(bool isPressed)
        {
            base.Press(isPressed);

            if (isPressed)
            {
                // Keeps the current RGB and lowers only alpha to
                // GameplayConfig.ALPHA_LEVEL_LOCKED; on release the state's full colour, alpha
                // included, comes back.
                Color imageColor = _imageComponents[0].color;
                imageColor.a = GameplayConfig.ALPHA_LEVEL_LOCKED;
                _imageComponents[0].color = imageColor;
            }
            else
                _imageComponents[0].color = (_states[_currentStateId] as SF_SwapContentButtonState).color;
        }
    }

}
