/*
 * A switch button used as a tab. It adds a Locked state with its own lock background and grey
 * colouring, and acts as a classic badge anchor.
 */
using UnityEngine;
using CyneTor.Enum;
using CyneTor.Helper;

namespace CyneTor.Type
{
    public class SF_TabTextButton : SF_SwitchButton, IBadgeNotification
    {
        [SerializeField]
        private Sprite _lockBackground;

        public override void InitButton()
        {
            base.InitButton();
            AddState(new SF_ColoredTextButtonState((int) StateEnum.Enabled, _background, CustomColorHelper.TURQUOISE, CustomColorHelper.CLEAR_BLUE, true));
            AddState(new SF_ColoredTextButtonState((int) StateEnum.Selected, _background, CustomColorHelper.CLEAR_BLUE, CustomColorHelper.PUR_BLACK, false));
            // Locked is built with a false flag and uses the lock background instead of the shared
            // one.
            AddState(new SF_ColoredTextButtonState((int) StateEnum.Locked, _lockBackground, CustomColorHelper.DISABLE_GREY, CustomColorHelper.PUR_BLACK, false));
        }

        /* Badge Notification */
        public Transform GetBadgeNotificationTransform()
        {
            // Badges attach to this tab's own transform.
            return this.transform;
        }

        public BadgeNotificationTypeEnum GetBadgeNotificationType()
        {
            return BadgeNotificationTypeEnum.CLASSIC;
        }
    }

}
