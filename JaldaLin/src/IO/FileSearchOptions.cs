using System;
using System.Threading;
using System.Threading.Tasks;
using JaldaLin.Validations;
using Microsoft.Extensions.Logging;

namespace JaldaLin.IO
{
    /// <summary>
    /// File search options
    /// </summary>
    public class FileSearchOptions<T> : IFileSearchOptions
        where T: FileSearchOptions<T>
    {
        private readonly string _folder;

        /// <summary>
        /// Defaults to true, so inaccessible files are skipped unless AccessibleOnly(false) is
        /// called.
        /// </summary>
        private bool _onlyAccessible = true;
        private bool _isRecursive;
        private string[] _ignoreFileExtensions;
        private string[] _fileExtensionFilters;

        private bool _isContinuouslyMonitoring;

        private CancellationToken _cancellationToken = CancellationToken.None;
        private Func<string, CancellationToken, Task> _onFileFoundCallback;
        private bool _multithreadedCallback;

        /// <summary>
        /// Null unless WaitForFiles is called. ToString reports it only when it is set.
        /// </summary>
        private int? _waitForFilesCount;

        private ILogger _log;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="folderPath">The folder to start searching from</param>
        protected FileSearchOptions(string folderPath)
        {
            // Whitespace-only paths are refused, as well as null and empty ones.
            Requires.NotNullOrWhiteSpace(folderPath, nameof(folderPath));
            _folder = folderPath;
        }

        /// <summary>
        /// Sets the file search options to use a logger
        /// </summary>
        /// <param name="log">The named logger to use</param>
        public T EnableLogging(ILogger log)
        {
            _log = log;

            // The cast succeeds only when this instance is a T, as with FileSearchOptions, which
            // passes itself as T. This lets every fluent call return the caller's own options
            // type.
            return (T)this;
        }

        /// <summary>
        /// Gets the logger assigned if any
        /// </summary>
        public ILogger Logger { get { return _log; } }

        /// <summary>
        /// Defines if the search is recursive of just top level file system entities
        /// </summary>
        /// <param name="isRecursive"></param>
        public T Recursive(bool isRecursive = true)
        {
            _isRecursive = isRecursive;

            return (T)this;
        }

        /// <summary>
        /// The extensions to ignore.
        /// </summary>
        /// <param name="fileExtensionsToBeIgnored">List of file extensions i.e. txt, dat, exe</param>
        public T IgnoreFileExtensions(string[] fileExtensionsToBeIgnored)
        {
            // The array is stored by reference, so later changes to it change the setting.
            _ignoreFileExtensions = fileExtensionsToBeIgnored;

            return (T)this;
        }

        /// <summary>
        /// Defines an inclusive filter list of extensions. i.e. notify only for ".txt",".csv",".doc"
        /// </summary>
        /// <param name="fileExtensionFilter"></param>
        public T SetFileExtensionFilter(string[] fileExtensionFilter)
        {
            // The array is stored by reference, so later changes to it change the filter.
            _fileExtensionFilters = fileExtensionFilter;

            return (T)this;
        }
        /// <summary>
        /// Filters out files that are currently being read from or used, and files with less permissions given the effective user
        /// </summary>
        public T AccessibleOnly(bool accessibleOnly = true)
        {
            _onlyAccessible = accessibleOnly;

            return (T)this;
        }
        /// <summary>
        /// Waits for the file search to find a specific number of files before allowing notifications to the user defined code
        /// </summary>
        /// <param name="filesCount">The file count to wait for. If null then at least one file is yielded</param>
        public T WaitForFiles(int? filesCount = 1)
        {
            // Calling it without an argument means 1; passing null clears the setting.
            _waitForFilesCount = filesCount;

            return (T)this;
        }

        /// <summary>
        /// Keeps notifying the user defined code when new files appear
        /// </summary>
        public T ActivateContinuousMonitoring(bool continuousMonitoring = true)
        {
            _isContinuouslyMonitoring = continuousMonitoring;

            return (T)this;
        }

        /// <summary>
        /// Sets a cancellation token for cancelling the file search task
        /// </summary>
        public T SetCancellationToken(CancellationToken cancellationToken)
        {
            _cancellationToken = cancellationToken;

            return (T)this;
        }

        /// <summary>
        /// Set the callback method which is called when a new file shows up in the file search
        /// </summary>
        /// <param name="onFileFoundCallback">The file callback method provided</param>
        /// <param name="multiThreadedCallback">Sets if the callback is going to be invoked multithreadded</param>
        /// <returns></returns>
        public virtual T SetCallback(Func<string, CancellationToken, Task> onFileFoundCallback, bool multiThreadedCallback)
        {
            Requires.NotNull(onFileFoundCallback, nameof(onFileFoundCallback));
            // The flag is only stored and reported here. OnFoundFile awaits the callback directly.
            _multithreadedCallback = multiThreadedCallback;
            _onFileFoundCallback = onFileFoundCallback;

            return (T) this;
        }

        /// <summary>
        /// The triggered action once a new file has shown up by the notifier logic and invokes the user defined callback method asynchronously
        /// </summary>
        /// <param name="file">The file found</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>File notification status</returns>
        public virtual async Task<FileSearchNotificationResult> OnFoundFile(FileSearchFileIdentifier file, CancellationToken cancellationToken)
        {
            // Cancellation is checked before any file system access.
            cancellationToken.ThrowIfCancellationRequested();
            var result = new FileSearchNotificationResult(file);

            // A null file, or one that no longer exists, yields a result with the retry flag false
            // and no callback.
            if (file != null && System.IO.File.Exists(file.FilePath))
            {
                if (_onlyAccessible && !FileSystemUtilities.IsFileAccessible(file.FilePath, true))
                {
                    result.ExcludeFromCurrentSnapshotCycleAndRetry = true; // this file is not accessible anyway, no point in firing the callback
                }

                // Exceptions from the callback propagate to the caller, and no result is returned
                // then.
                if (_onFileFoundCallback != null && !result.ExcludeFromCurrentSnapshotCycleAndRetry)
                {
                    await _onFileFoundCallback(file.FilePath, cancellationToken);
                }
            }

            return result;
        }

        /// <summary>
        /// Override toString to dump status of file search options
        /// </summary>
        public override string ToString()
        {
            // Unset extension lists print as "none".
            return @" file search options (folder: " + _folder + ", " +
                   $"recursive: {_isRecursive}, " +
                   $"continuous monitoring: {_isContinuouslyMonitoring}, " +
                   $"multithreaded: {_multithreadedCallback}, " +
                   $"accessible only: {_onlyAccessible}, " +
                   (_waitForFilesCount.HasValue ? $"activates only after {_waitForFilesCount} files found, " : string.Empty) +
                   "file extension filter: " + string.Join(",", _fileExtensionFilters ?? new[] { "none" }) +
                   ", negative file extension filter: " + string.Join(",", _ignoreFileExtensions ?? new[] { "none" });
        }

        /// <summary>
        /// These are explicit implementations, so the settings are readable only through
        /// IFileSearchOptions. WaitForFilesCount and Logger stay public.
        /// </summary>
        bool IFileSearchOptions.AccessibleOnly => _onlyAccessible;

        string[] IFileSearchOptions.FileExtensionFilters => _fileExtensionFilters;

        string[] IFileSearchOptions.IgnoreFileExtensions => _ignoreFileExtensions;

        bool IFileSearchOptions.IsRecursive => _isRecursive;

        string IFileSearchOptions.Folder => _folder;

        /// <summary>
        /// Indicates if the number of files before continuing with the callback to the notifier
        /// </summary>
        public int? WaitForFilesCount => _waitForFilesCount;

        CancellationToken IFileSearchOptions.CancellationToken => _cancellationToken;

        bool IFileSearchOptions.IsContinuouslyMonitoring => _isContinuouslyMonitoring;

        bool IFileSearchOptions.CallbackIsMultithreaded => _multithreadedCallback;
    }

    /// <summary>
    /// File search options
    /// </summary>
    public class FileSearchOptions : FileSearchOptions<FileSearchOptions>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="folderPath">The folder to start searching from</param>
        public FileSearchOptions(string folderPath)
            : base(folderPath)
        {
        }

        /// <summary>
        /// Search folder options
        /// </summary>
        /// <param name="folderPath">The folder to start searching from</param>
        public static FileSearchOptions In(string folderPath)
        {
            // Entry point for the fluent chain, as in
            // FileSearchOptions.In(path).Recursive().SetCallback(callback, false).
            return new FileSearchOptions(folderPath);
        }
    }
}
