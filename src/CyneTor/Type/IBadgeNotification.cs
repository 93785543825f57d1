/*
 * Exposes a Unity Transform and a badge notification type value.
 */
namespace CyneTor.Type
{
  using UnityEngine;
  
  public interface IBadgeNotification
  {
    Transform GetBadgeNotificationTransform();

    CyneTor.Enum.BadgeNotificationTypeEnum GetBadgeNotificationType();
  }
}
