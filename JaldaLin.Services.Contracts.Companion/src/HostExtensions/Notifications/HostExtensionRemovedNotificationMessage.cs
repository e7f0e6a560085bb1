/*
 * A NotificationMessage subtype with no payload; the removed extension is not named in the
 * message.
 */
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.HostExtensions.Notifications
{
	public class HostExtensionRemovedNotificationMessage : NotificationMessage
	{
	}
}
