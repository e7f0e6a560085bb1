/*
 * A notification that carries file watcher ids as a string array. Until it is assigned, the array
 * is null, and null is a different value from an empty array.
 */
using JaldaLin.Services.Contracts.Companion.General.Notifications;
using JaldaLin.Services.Contracts.Companion.WebCalls.Data;

namespace JaldaLin.Services.Contracts.Companion.FileWatchers.Notifications
{
    public class FileWatcherListedNotificationMessage : NotificationMessage
    {
        public string[] FileWatcherIds { get; set; }
    }
}
