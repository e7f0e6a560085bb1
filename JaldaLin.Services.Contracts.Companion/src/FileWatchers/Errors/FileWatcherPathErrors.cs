/*
 * Two file watcher path errors, both derived from FileWatcherError.
 */
namespace JaldaLin.Services.Contracts.Companion.FileWatchers.Errors
{
    public class FileWatcherPathNotAccessibleError : FileWatcherError
    {
    }

    public class FileWatcherPathNotFoundError : FileWatcherError
    {
    }
}
