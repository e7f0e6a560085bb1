/*
 * Notification message carrying an array of FileAttributes values, held as separate elements
 * rather than one combined flags value.
 */
using System.IO;
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.FileSystem.Notifications
{
    public class FileSystemFileCopiedNotificationMessage : NotificationMessage
    {
        public FileAttributes[] Attributes { get; set; }
    }
}
