using JaldaLin.Validations;

namespace JaldaLin.IO
{
    /// <summary>
    /// File search notification indicates how the logic should process the notification
    /// </summary>
    public class FileSearchNotificationResult
    {
        /// <summary>
        /// Creates a new instance of a file search notification.
        /// </summary>
        /// <param name="fileId">The file identifier</param>
        public FileSearchNotificationResult(FileSearchFileIdentifier fileId)
        {
            // FileId is not checked. OnFoundFile passes a null file through unchanged.
            FileId = fileId;
        }

        /// <summary>
        /// Gets the file identifier
        /// </summary>
        public FileSearchFileIdentifier FileId { get;  }

        /// <summary>
        /// Gets or sets whether the file is excluded from the current snapshot cycle and retried later
        /// </summary>
        public bool ExcludeFromCurrentSnapshotCycleAndRetry { get; set; }
    }
}
