/*
 * Notification message carrying a FileSystemFileLockConfiguration; only its type tells it apart
 * from the acquired-lock notification.
 */
using JaldaLin.Services.Contracts.Companion.FileSystem.Data;
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.FileSystem.Notifications
{
    public class FileSystemFileLockResolvedNotificationMessage : NotificationMessage
    {
        public FileSystemFileLockConfiguration FileLockConfiguration { get; set; }
    }
}
