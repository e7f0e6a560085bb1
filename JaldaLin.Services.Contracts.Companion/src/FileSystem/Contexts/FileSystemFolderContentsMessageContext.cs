/*
 * Message context that adds a correlation identifier string to what the MessageContext base
 * carries.
 */
using JaldaLin.Services.Contracts.Companion.General.Contexts;

namespace JaldaLin.Services.Contracts.Companion.FileSystem.Contexts
{
    public class FileSystemFolderContentsMessageContext : MessageContext
    {
        public string CorrelationId { get; set; }
    }
}
