using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace JaldaLin.IO
{
    /// <summary>
    /// Settings of a file search, as FileSystemUtilities reads them; FileSearchOptions implements it.
    /// </summary>
    public interface IFileSearchOptions
    {
        string Folder { get; }

        bool IsRecursive { get; }

        bool AccessibleOnly { get; }

        string[] FileExtensionFilters { get; }

        string[] IgnoreFileExtensions { get; }

        bool IsContinuouslyMonitoring { get; }

        bool CallbackIsMultithreaded { get; }

        int? WaitForFilesCount { get; }

        CancellationToken CancellationToken { get; }

        ILogger Logger { get; }

        Task<FileSearchNotificationResult> OnFoundFile(FileSearchFileIdentifier file, CancellationToken cancellationToken);
    }
}
