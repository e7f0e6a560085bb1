/*
 * Notification message for a single entry found while listing a folder: its path and whether it is
 * a folder.
 */
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.FileSystem.Notifications
{
    public class FileSystemFolderContentsListedEntryDiscoveredNotificationMessage : NotificationMessage
    {
        public string Path { get; set; }

        public bool IsFolder { get; set; }
    }
}
