/*
 * A notification whose only payload is a file path string, which stays null until it is assigned.
 */
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.FileWatchers.Notifications
{
	public class FileWatcherFileAvailableNotificationMessage : NotificationMessage
	{
		public string FilePath { get; set; }
	}
}
