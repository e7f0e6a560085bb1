/*
 * A NotificationMessage subtype with no payload; the message type itself is its whole content.
 */
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.WebCalls.Notifications
{
	public class WebCallCancelledNotificationMessage : NotificationMessage
	{
	}
}
