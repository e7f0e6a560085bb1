/*
 * Message context that adds a file lock token identifier string to what the MessageContext base
 * carries.
 */
using JaldaLin.Services.Contracts.Companion.General.Contexts;

namespace JaldaLin.Services.Contracts.Companion.FileSystem.Contexts
{
    public class FileSystemLockTokenIdentityMessageContext : MessageContext
    {
        public string FileLockTokenId { get; set; }
    }
}
