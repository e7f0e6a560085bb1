/*
 * Request message carrying one destination file lock identifier string.
 */
using JaldaLin.Services.Contracts.Companion.General.Requests;
using JaldaLin.Services.Contracts.Companion.FileSystem.Data;

namespace JaldaLin.Services.Contracts.Companion.FileSystem.Requests
{
    public class FileSystemCopyFileRequestMessage : RequestMessage
    {
        public string DestinationFileLockId { get; set; }
    }
}
