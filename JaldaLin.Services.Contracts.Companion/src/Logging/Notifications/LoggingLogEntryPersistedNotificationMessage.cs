/*
 * A notification with no payload. It also implements INonLoggableMessage, which must be an
 * interface because the class already has a base class.
 */
using JaldaLin.Services.Contracts.Companion.General;
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.Logging.Notifications
{
	public class LoggingLogEntryPersistedNotificationMessage : NotificationMessage, INonLoggableMessage
	{
	}
}
