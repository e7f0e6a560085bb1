/*
 * Notification message carrying a FileSystemFileLockConfiguration, which has no members itself, so
 * the nested object carries no values.
 */
using JaldaLin.Services.Contracts.Companion.FileSystem.Data;
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.FileSystem.Notifications
{
    public class FileSystemFileCreatedNotificationMessage : NotificationMessage
    {
        public FileSystemFileLockConfiguration FileLockConfiguration { get; set; }
    }
}
