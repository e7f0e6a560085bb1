/*
 * Message context that adds a file watcher identifier string to what the MessageContext base
 * carries.
 */
using JaldaLin.Services.Contracts.Companion.General.Contexts;

namespace JaldaLin.Services.Contracts.Companion.FileWatchers.Contexts
{
    public class FileWatcherIdentityMessageContext : MessageContext
    {
        public string FileWatcherId { get; set; }
    }
}
