/*
 * A notification that carries a ToastNotificationConfiguration, the same type that
 * ToastNotificationCreateRequestMessage sends, so both hold the same four fields.
 */
using JaldaLin.Services.Contracts.Companion.General.Notifications;
using JaldaLin.Services.Contracts.Companion.ToastNotifications.Data;

namespace JaldaLin.Services.Contracts.Companion.ToastNotifications.Notifications
{
	public class ToastNotificationCreatedNotificationMessage : NotificationMessage
	{
		public ToastNotificationConfiguration ToastNotificationConfiguration { get; set; }
	}
}
