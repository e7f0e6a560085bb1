/*
 * A NotificationMessage subtype with no payload; no process id or exit data is included.
 */
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.HostEnvironment.Notifications
{
	public class HostEnvironmentProcessTerminatedNotificationMessage : NotificationMessage
	{
	}
}
