/*
 * Request message with no fields beyond the RequestMessage base.
 */
using JaldaLin.Services.Contracts.Companion.General.Requests;

namespace JaldaLin.Services.Contracts.Companion.FileSystem.Requests
{
    public class FileSystemExtractInfoRequestMessage : RequestMessage
    {
    }
}
