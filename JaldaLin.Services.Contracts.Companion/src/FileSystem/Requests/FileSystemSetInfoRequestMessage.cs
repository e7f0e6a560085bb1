/*
 * Request message carrying the name and attributes to apply as one FileSystemSetEntryInfo.
 */
using JaldaLin.Services.Contracts.Companion.FileSystem.Data;
using JaldaLin.Services.Contracts.Companion.General.Requests;

namespace JaldaLin.Services.Contracts.Companion.FileSystem.Requests
{
    public class FileSystemSetInfoRequestMessage : RequestMessage
    {
        public FileSystemSetEntryInfo EntryInfo { get; set; }
    }
}
