/*
 * Notification message carrying separate counts of files and folders as ints.
 */
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.FileSystem.Notifications
{
    public class FileSystemFolderContentsListedNotificationMessage : NotificationMessage
    {
        public int FileCount { get; set; }

        public int FolderCount { get; set; }
    }
}
