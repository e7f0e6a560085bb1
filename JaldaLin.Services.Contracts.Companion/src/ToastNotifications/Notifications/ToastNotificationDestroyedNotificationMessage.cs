/*
 * A NotificationMessage subtype with no payload; the destroyed toast is not named in the message.
 */
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.ToastNotifications.Notifications
{
	public class ToastNotificationDestroyedNotificationMessage : NotificationMessage
	{
	}
}
