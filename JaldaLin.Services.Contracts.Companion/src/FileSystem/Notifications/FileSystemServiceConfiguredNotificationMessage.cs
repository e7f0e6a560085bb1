/*
 * Notification message carrying one FileSystemServiceConfiguration, the same type the configure
 * request carries.
 */
using JaldaLin.Services.Contracts.Companion.FileSystem.Data;
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.FileSystem.Notifications
{
    public class FileSystemServiceConfiguredNotificationMessage : NotificationMessage
    {
        public FileSystemServiceConfiguration ServiceConfiguration { get; set; }
    }
}
