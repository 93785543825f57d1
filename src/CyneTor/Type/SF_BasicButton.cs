/*
 * A plain button that adopts the first image's color as its default color in Awake. It reports its
 * own transform as the anchor for classic badge notifications.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalratix;
using CyneTor.Enum;
using CyneTor.Type;

namespace CyneTor.Type
{
	public class SF_BasicButton : AbstractButton, IBadgeNotification
	{
		// state ids of the buttons built from a basic button
		public enum BUTTONSTATES
		{
			UPGRADE = ButtonStateEnum.CALL_TO_ACTION
		}

		protected override void Awake()
		{
			base.Awake();

			// With no images, defaultColor keeps its prior value.
			if(_imageComponents.Length > 0)
			{
				defaultColor = _imageComponents[0].color;
			}
		}

		// IBadgeNotification
		public Transform GetBadgeNotificationTransform()
		{
			return this.transform;
		}

		public BadgeNotificationTypeEnum GetBadgeNotificationType()
		{
			return BadgeNotificationTypeEnum.CLASSIC;
		}
	}
}
