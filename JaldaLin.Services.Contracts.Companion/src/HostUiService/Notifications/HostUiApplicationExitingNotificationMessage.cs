/*
 * A NotificationMessage subtype with no payload; it does not say whether a restart follows.
 */
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.HostUiService.Notifications
{
	public class HostUiApplicationExitingNotificationMessage : NotificationMessage
	{
	}
}
