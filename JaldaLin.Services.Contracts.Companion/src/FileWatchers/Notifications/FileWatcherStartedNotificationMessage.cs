/*
 * A NotificationMessage subtype with no payload; the message type itself is all the information it
 * conveys.
 */
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.FileWatchers.Notifications
{
	public class FileWatcherStartedNotificationMessage : NotificationMessage
	{
	}
}
