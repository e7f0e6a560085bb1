/*
 * Notification message carrying a file hash as a string.
 */
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.FileSystem.Notifications
{
    public class FileSystemFileHashNotificationMessage : NotificationMessage
    {
        public string FileHash { get; set; }
    }
}
