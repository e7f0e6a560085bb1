/*
 * A notification that lists toast notification ids as a string array; a null array and an empty
 * array are distinct.
 */
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.ToastNotifications.Notifications
{
    public class ToastNotificationListedNotificationMessage : NotificationMessage
    {
        public string[] ToastNotificationIds { get; set; }
    }
}
