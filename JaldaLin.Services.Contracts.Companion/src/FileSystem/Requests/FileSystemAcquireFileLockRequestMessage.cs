/*
 * Request message carrying a FileSystemFileLockConfiguration, which has no members itself.
 */
using JaldaLin.Services.Contracts.Companion.FileSystem.Data;
using JaldaLin.Services.Contracts.Companion.General.Requests;

namespace JaldaLin.Services.Contracts.Companion.FileSystem.Requests
{
    public class FileSystemAcquireFileLockRequestMessage : RequestMessage
    {
        public FileSystemFileLockConfiguration FileLockConfiguration { get; set; }
    }
}
