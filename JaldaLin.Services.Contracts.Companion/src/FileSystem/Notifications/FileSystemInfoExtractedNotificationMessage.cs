/*
 * Notification message carrying one FileSystemExtractedEntryInfo describing an entry.
 */
using JaldaLin.Services.Contracts.Companion.FileSystem.Data;
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.FileSystem.Notifications
{
    public class FileSystemInfoExtractedNotificationMessage : NotificationMessage
    {
        public FileSystemExtractedEntryInfo EntryInfo { get; set; }
    }
}
