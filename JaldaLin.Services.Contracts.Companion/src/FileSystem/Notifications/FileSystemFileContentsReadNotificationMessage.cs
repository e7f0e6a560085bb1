/*
 * Notification message carrying one chunk read from a file: where it starts, how many bytes it
 * holds, and those bytes as Base64 text. It also implements IMinimumLoggableMessage.
 */
using JaldaLin.Services.Contracts.Companion.General;
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Services.Contracts.Companion.FileSystem.Notifications
{
    public class FileSystemFileContentsReadNotificationMessage : NotificationMessage, IMinimumLoggableMessage
    {
        public long Position { get; set; }

        public long BytesRead { get; set; }

        /// <summary>
        /// Base64 needs four characters for every three bytes, rounded up, so BytesRead of 10 gives
        /// a 16-character string here.
        /// </summary>
        public string Base64EncodedContents { get; set; }
    }
}
