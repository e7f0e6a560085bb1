/*
 * Message context that adds a path string to what the MessageContext base carries.
 */
using JaldaLin.Services.Contracts.Companion.General.Contexts;

namespace JaldaLin.Services.Contracts.Companion.FileSystem.Contexts
{
    public class FileSystemPathMessageContext : MessageContext
    {
        public string Path { get; set; }
    }
}
