/*
 * Request message carrying one destination folder path string.
 */
using JaldaLin.Services.Contracts.Companion.General.Requests;
using JaldaLin.Services.Contracts.Companion.FileSystem.Data;

namespace JaldaLin.Services.Contracts.Companion.FileSystem.Requests
{
    public class FileSystemUncompressFileRequestMessage : RequestMessage
    {
        public string DestinationFolderPath { get; set; }
    }
}
