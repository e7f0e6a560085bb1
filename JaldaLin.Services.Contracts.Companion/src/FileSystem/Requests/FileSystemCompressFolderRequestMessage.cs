/*
 * Request message carrying a destination lock identifier and a flag for leaving out
 * subdirectories.
 */
using JaldaLin.Services.Contracts.Companion.General.Requests;
using JaldaLin.Services.Contracts.Companion.FileSystem.Data;

namespace JaldaLin.Services.Contracts.Companion.FileSystem.Requests
{
    public class FileSystemCompressFolderRequestMessage : RequestMessage
    {
        public string DestinationFileLockId { get; set; }

        /// <summary>
        /// Defaults to false, so a request that never sets it leaves subdirectories included.
        /// </summary>
        public bool DoNotIncludeSubdirectories { get; set; }
    }
}
