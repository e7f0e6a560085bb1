/*
 * A notification that carries a FileWatcherConfiguration, the same type that
 * FileWatcherSetRequestMessage sends, so both sides share one shape.
 */
using JaldaLin.Services.Contracts.Companion.FileWatchers.Data;
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.FileWatchers.Notifications
{
	public class FileWatcherSetNotificationMessage : NotificationMessage
	{
		public FileWatcherConfiguration FileWatcherConfiguration { get; set; }
	}
}
