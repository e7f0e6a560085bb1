/*
 * Notification message carrying file lock identifiers as a string array.
 */
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.FileSystem.Notifications
{
    public class FileSystemFileLocksListedNotificationMessage : NotificationMessage
    {
        public string[] FileLockIds { get; set; }
    }
}
