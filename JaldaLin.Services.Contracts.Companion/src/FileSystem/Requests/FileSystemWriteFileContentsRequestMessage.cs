/*
 * Request message carrying Base64 text to write and an optional position, and marked with
 * IMinimumLoggableMessage.
 */
using JaldaLin.Services.Contracts.Companion.General;
using JaldaLin.Services.Contracts.Companion.General.Requests;

namespace JaldaLin.Services.Contracts.Companion.FileSystem.Requests
{
    public class FileSystemWriteFileContentsRequestMessage : RequestMessage, IMinimumLoggableMessage
    {
        /// <summary>
        /// Nullable, so leaving it unset (null) is different from writing at 0.
        /// </summary>
        public long? Position { get; set; }

        public string Base64EncodedContents { get; set; }
    }
}
