/*
 * A notification that carries a ToastNotificationConfiguration, the same type used by the create
 * request and the created notification.
 */
using JaldaLin.Services.Contracts.Companion.General.Notifications;
using JaldaLin.Services.Contracts.Companion.ToastNotifications.Data;

namespace JaldaLin.Services.Contracts.Companion.ToastNotifications.Notifications
{
	public class ToastNotificationResolvedNotificationMessage : NotificationMessage
	{
		public ToastNotificationConfiguration ToastNotificationConfiguration { get; set; }
	}
}
