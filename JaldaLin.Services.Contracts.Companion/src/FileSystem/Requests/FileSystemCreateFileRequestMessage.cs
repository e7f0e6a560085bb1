/*
 * Request message carrying a preallocated size and a FileSystemFileLockConfiguration.
 */
using JaldaLin.Services.Contracts.Companion.General.Requests;
using JaldaLin.Services.Contracts.Companion.FileSystem.Data;

namespace JaldaLin.Services.Contracts.Companion.FileSystem.Requests
{
    public class FileSystemCreateFileRequestMessage : RequestMessage
    {
        /// <summary>
        /// A long, so sizes above the int range fit; it defaults to 0 when not set.
        /// </summary>
        public long PreallocatedFileSize { get; set; }

        public FileSystemFileLockConfiguration FileLockConfiguration { get; set; }
    }
}
