/*
 * A general-purpose button with six background states: Enabled, Locked, Disabled, CTA,
 * HighlightCTA and BadAction, all tinted pure white. The nested enums and constants give
 * context-specific names to StateEnum ids. HighlightCTA shares the CTA background but also puts
 * the highlight material on the background image, which OnStateChanged sets or clears on every
 * state change. The button also acts as a classic badge-notification anchor.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalratix;
using CyneTor.Enum;
using CyneTor.Helper;

namespace CyneTor.Type
{
    public class SF_StandardButton : SF_AbstractStateButton, IBadgeNotification
    {
        /// <summary>
        /// Both enums and the constant class below alias StateEnum values, so each name converts to
        /// the same int id as the states in InitButton.
        /// </summary>
        public enum BUTTONSTATES
        {
            NORMAL = StateEnum.Enabled,
            ACTIVE = StateEnum.CTA
        }

        public enum STATE_NAME
        {
            LEFT_ENABLED = StateEnum.Enabled,
            RIGHT_ENABLED = StateEnum.CTA
        }

        public static class ButtonEnabledStates
        {
            public const int CLAIM_EVENT = (int)StateEnum.CTA;
            public const int GO_LINK = (int)StateEnum.Enabled;
            public const int DISABLED = (int)StateEnum.Disabled;
        }

        [SerializeField]
        private Sprite _normalBackground;
        [SerializeField]
        private Sprite _lockBackground;
        [SerializeField]
        private Sprite _disabledBackground;
        [SerializeField]
        private Sprite _ctaBackground;
        [SerializeField]
        private Sprite _badActionBackground;

        /// <summary>
        /// Set only through highlightMaterial; null until then.
        /// </summary>
        private Material _highlightMaterial;

        public Material highlightMaterial
        {
            get { return _highlightMaterial; }
            // Applies at once only if the button is already in HighlightCTA; otherwise it takes
            // effect on the next change into that state.
            set { _highlightMaterial = value; if (_currentStateId == (int)StateEnum.HighlightCTA) _imageComponents[0].material = _highlightMaterial;}
        }

        public override void InitButton()
        {
            base.InitButton();
            AddState(new SF_ButtonState((int) StateEnum.Enabled, _normalBackground, CustomColorHelper.PUR_WHITE, true));
            AddState(new SF_ButtonState((int) StateEnum.Locked, _lockBackground, CustomColorHelper.PUR_WHITE, true));
            // Disabled is the only state here built with a false flag.
            AddState(new SF_ButtonState((int) StateEnum.Disabled, _disabledBackground, CustomColorHelper.PUR_WHITE, false));
            AddState(new SF_ButtonState((int) StateEnum.CTA, _ctaBackground, CustomColorHelper.PUR_WHITE, true));
            AddState(new SF_ButtonState((int) StateEnum.HighlightCTA, _ctaBackground, CustomColorHelper.PUR_WHITE, true));
            AddState(new SF_ButtonState((int) StateEnum.BadAction, _badActionBackground, CustomColorHelper.PUR_WHITE, true));
        }

        public void RefreshTitle(string newTitle)
        {
            // Writes the first cached Text, so the component array must already be filled.
            _textComponents[0].text = newTitle;
        }

        protected override void OnStateChanged()
        {
            base.OnStateChanged();
            // Any state other than HighlightCTA clears the material, so leaving the highlight
            // removes the effect.
            if (_currentStateId == (int)StateEnum.HighlightCTA)
                _imageComponents[0].material = _highlightMaterial;
            else
                _imageComponents[0].material = null;
        }

        /* Badge Notification */

        public Transform GetBadgeNotificationTransform()
        {
            // Badges are placed on this button's own transform.
            return this.transform;
        }

        public BadgeNotificationTypeEnum GetBadgeNotificationType()
        {
            return BadgeNotificationTypeEnum.CLASSIC;
        }
    }

}
