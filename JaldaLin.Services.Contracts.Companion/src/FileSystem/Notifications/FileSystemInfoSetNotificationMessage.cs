/*
 * Notification message that pairs the entry info sent in a set request with the entry info read
 * back afterwards, so a receiver can compare the two.
 */
using JaldaLin.Services.Contracts.Companion.FileSystem.Data;
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.FileSystem.Notifications
{
    public class FileSystemInfoSetNotificationMessage : NotificationMessage
    {
        public FileSystemExtractedEntryInfo ResultingEntryInfo { get; set; }

        public FileSystemSetEntryInfo OriginalRequestEntryInfo { get; set; }
    }
}
