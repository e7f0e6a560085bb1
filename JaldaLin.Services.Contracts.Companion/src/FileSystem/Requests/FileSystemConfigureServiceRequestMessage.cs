/*
 * Request message carrying one FileSystemServiceConfiguration with its lock timeout in seconds.
 */
using JaldaLin.Services.Contracts.Companion.General.Requests;
using JaldaLin.Services.Contracts.Companion.FileSystem.Data;

namespace JaldaLin.Services.Contracts.Companion.FileSystem.Requests
{
    public class FileSystemConfigureServiceRequestMessage : RequestMessage
    {
        public FileSystemServiceConfiguration ServiceConfiguration { get; set; }
    }
}
