/*
 * A notification that carries a FileWatcherConfiguration, the same payload type used by the set
 * request and the set notification.
 */
using JaldaLin.Services.Contracts.Companion.FileWatchers.Data;
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.FileWatchers.Notifications
{
	public class FileWatcherResolvedNotificationMessage : NotificationMessage
	{
		public FileWatcherConfiguration FileWatcherConfiguration { get; set; }
	}
}
