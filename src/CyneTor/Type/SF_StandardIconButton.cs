/*
 * An icon button with Enabled, CTA, Locked and Disabled backgrounds, each drawn through
 * SF_ColoredIconButtonState. Only Disabled gets explicit colours, white and grey, along with a
 * false flag. SetState can recolour any state's background and icon at runtime. The badge type is
 * chosen in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalratix;
using CyneTor.Enum;
using CyneTor.Helper;

namespace CyneTor.Type
{
    public class SF_StandardIconButton : SF_AbstractStateButton, IBadgeNotification
    {
        /// <summary>
        /// Int names for the Enabled and CTA state ids.
        /// </summary>
        public static class ShowButtonState
        {
            public const int CLICKABLE = (int)StateEnum.Enabled;
            public const int CLAIMABLE = (int)StateEnum.CTA;
        }

        [SerializeField]
        private Sprite _normalBackground;
        [SerializeField]
        private Sprite _ctaBackground;
        [SerializeField]
        private Sprite _lockBackground;
        [SerializeField]
        private Sprite _disabledBackground;

        [Space]
        [SerializeField]
        private BadgeNotificationTypeEnum _badgeNotificationType;

        public override void InitButton()
        {
            base.InitButton();
            AddState(new SF_ColoredIconButtonState((int) StateEnum.Enabled, _normalBackground, true));
            AddState(new SF_ColoredIconButtonState((int) StateEnum.CTA, _ctaBackground, true));
            AddState(new SF_ColoredIconButtonState((int) StateEnum.Locked, _lockBackground, true));
            AddState(new SF_ColoredIconButtonState((int) StateEnum.Disabled, _disabledBackground, CustomColorHelper.PUR_WHITE, CustomColorHelper.DISABLE_GREY, false));
        }

        public void SetState(int stateID, Color colorBackground, Color colorIcon, System.Action<int> callback)
        {
            // The base overload stores the callback; the two colours then overwrite the stored
            // state's colour and secondColor.
            SetState(stateID, callback);
            (_states[stateID] as SF_ColoredIconButtonState).color = colorBackground;
            (_states[stateID] as SF_ColoredIconButtonState).secondColor = colorIcon;

            // Only the visible state needs a redraw; any other state shows its new colours the
            // next time it becomes current.
            if (stateID == _currentStateId)
                OnStateChanged();
        }

        public void RefreshIcon(Sprite icon)
        {
            // Targets the second cached Image, the same slot that RefreshIconColor tints.
            _imageComponents[1].sprite = icon;
        }

        public Transform GetBadgeNotificationTransform()
        {
            return this.transform;
        }

        public BadgeNotificationTypeEnum GetBadgeNotificationType()
        {
            // Returns whatever type was set on _badgeNotificationType in the Inspector.
            return _badgeNotificationType;
        }

        protected override void OnStateChanged()
        {
            // Only images are cached here; the text array is passed on as it stands.
            if (_imageComponents == null)
                _imageComponents = GetComponentsInChildren<Image>(true);

            if (_states.ContainsKey(_currentStateId))
                (_states[_currentStateId] as SF_ColoredIconButtonState).Update(ref _textComponents, ref _imageComponents, ref _audio);
        }

        public void RefreshIconColor(Color color)
        {
            _imageComponents[1].color = color;
        }

    }

}
