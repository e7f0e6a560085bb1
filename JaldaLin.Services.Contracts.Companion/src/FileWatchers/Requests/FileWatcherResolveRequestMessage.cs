/*
 * A request with no fields, so the watcher it refers to cannot be read from the message itself.
 */
using JaldaLin.Services.Contracts.Companion.General.Requests;

namespace JaldaLin.Services.Contracts.Companion.FileWatchers.Requests
{
    public class FileWatcherResolveRequestMessage : RequestMessage
    {
    }
}
