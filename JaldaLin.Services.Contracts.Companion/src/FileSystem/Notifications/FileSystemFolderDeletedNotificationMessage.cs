/*
 * Notification message carrying one flag, named for whether the deleted folder went to the recycle
 * bin.
 */
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.FileSystem.Notifications
{
    public class FileSystemFolderDeletedNotificationMessage : NotificationMessage
    {
        public bool MovedToRecycleBin { get; set; }
    }
}
