/*
 * Request message carrying one flag; false is the default.
 */
using JaldaLin.Services.Contracts.Companion.General.Requests;

namespace JaldaLin.Services.Contracts.Companion.FileSystem.Requests
{
    public class FileSystemDeleteFolderRequestMessage : RequestMessage
    {
        public bool MoveToRecycleBin { get; set; }
    }
}
