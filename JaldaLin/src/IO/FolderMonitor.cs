using JaldaLin.Extensions;
using JaldaLin.Multithreading;
using JaldaLin.Validations;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin.IO
{
    /// <summary>
    /// A class that can monitor a folder with additional advanced functionality such as stabilized change detection and two modes of operation
    /// </summary>
    public class FolderMonitor : IDisposable
    {
        /// <summary>
        /// Poll bounds. The folder is rescanned at least every 60 s even while the watcher is
        /// healthy, and every 10 s after a watcher or scan failure.
        /// </summary>
        private const int MinForcedCheckIntervalMilliseconds = 10_000;
        private const int MaxForcedCheckIntervalMilliseconds = 60_000;
        /// <summary>
        /// A file must show no change in size or write time for at least this long before it is
        /// reported. The same value is the rescan interval while any file is pending.
        /// </summary>
        private const int MinFileStabilizedIntervalMilliseconds = 4_000;
        private readonly FileAttributes[] _invalidFileAttributes = new FileAttributes[] { FileAttributes.System, FileAttributes.Hidden };

        private readonly string _monitoredFolder;
        private readonly bool _recursiveWatch;

        private volatile bool _isDisposed;

        private readonly TaskNotificationSink<FileSearchFileIdentifier[]> _folderChangesDetectedNotificationSink;
        private readonly AutoResetEvent _fastDetectionSignal;
        private FileSystemWatcher _fileSystemWatcher;

        private readonly Task _monitoringTask;
        private FileSearchFileIdentifier[] _lastReportedSnapshot;

        private readonly Stopwatch _stopwatch;

        /// <summary>
        /// Read and written only by the monitoring loop, so it is not locked.
        /// </summary>
        private readonly Dictionary<FileSearchFileIdentifier, FolderMonitorFileState> _currentFileStates;

        /// <summary>
        /// Set by watcher callbacks on other threads and read by the loop, hence volatile.
        /// </summary>
        private volatile bool _fileSystemWatcherRequiresReinitialization;

        private readonly ILogger _optionalLog;

        private readonly bool _accessibleOnly;

        /// <summary>
        /// The async loop runs synchronously up to its first await, so the first folder scan and
        /// any first notification happen on the caller's thread inside this constructor. Every
        /// field must be assigned before that call.
        /// </summary>
        public FolderMonitor(string folderToMonitor, bool recursiveWatch, bool accessibleOnly, ILogger optionalLog = null)
        {
            Requires.NotNullOrWhiteSpace(folderToMonitor, nameof(folderToMonitor));

            _monitoredFolder = folderToMonitor;
            _recursiveWatch = recursiveWatch;

            _folderChangesDetectedNotificationSink = new TaskNotificationSink<FileSearchFileIdentifier[]>();
            _fastDetectionSignal = new AutoResetEvent(false);
            // Starting true makes the first pass create the watcher. firstFileWatcherCreation
            // keeps that first creation from counting as a failure.
            _fileSystemWatcherRequiresReinitialization = true;
            _lastReportedSnapshot = Array.Empty<FileSearchFileIdentifier>();
            _currentFileStates = new Dictionary<FileSearchFileIdentifier, FolderMonitorFileState>();
            _accessibleOnly = accessibleOnly;
            _stopwatch = new Stopwatch();
            _stopwatch.Start();

            _optionalLog = optionalLog;
            _monitoringTask = MonitorFolderAsync();
        }

        public ITaskNotificationSink<FileSearchFileIdentifier[]> ChangesDetectedEventSink { get { return _folderChangesDetectedNotificationSink; } }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool managedDispose)
        {
            if (managedDispose && !_isDisposed)
            {
                _isDisposed = true;
                // Without this wake-up, Dispose could block for up to the full 60 s wait.
                _fastDetectionSignal.Set(); //There might be a thread waiting on the event we will kill
                // WhenAny never throws, so a faulted monitoring task does not surface from
                // Dispose.
                Task.WhenAny(_monitoringTask).GetAwaiter().GetResult(); //Waits until the monitoring task is done
            }
        }

        private void FileSystemWatcherErrored(object sender, ErrorEventArgs e)
        {
            _fileSystemWatcherRequiresReinitialization = true;

            try
            {
                _fastDetectionSignal.Set();
            }
            catch (Exception ex)
            {
                // The loop's finally disposes the signal, so Set can throw after Dispose. Those
                // failures are expected and are not logged.
                if (!_isDisposed)
                {
                    _optionalLog?.LogWarning(ex, $"The file system watcher failed to signal an error in '{_monitoredFolder}'.");
                }
            }
        }

        private void FileSystemWatcherChangeDetected(object sender, FileSystemEventArgs e)
        {
            try
            {
                _fastDetectionSignal.Set();
            }
            catch (Exception ex)
            {
                if (!_isDisposed)
                {
                    _optionalLog?.LogWarning(ex, $"The file system watcher failed to signal a change in '{_monitoredFolder}'.");
                    _fileSystemWatcherRequiresReinitialization = true;
                }
            }
        }

        /// <summary>
        /// The old watcher is always detached first so handlers are never attached twice. Only
        /// create, rename, delete and error events wake the loop; a file that keeps growing is
        /// followed by the timed rescans.
        /// </summary>
        private void TryReInitializeFileSystemWatcher()
        {
            try
            {
                DisposeFileSystemWatcher();
                _fileSystemWatcher = new FileSystemWatcher(_monitoredFolder);
                _fileSystemWatcher.IncludeSubdirectories = _recursiveWatch;

                _fileSystemWatcher.Created += FileSystemWatcherChangeDetected;
                _fileSystemWatcher.Renamed += FileSystemWatcherChangeDetected;
                _fileSystemWatcher.Deleted += FileSystemWatcherChangeDetected;
                _fileSystemWatcher.Error += FileSystemWatcherErrored;

                // Events are enabled only after every handler is attached. The flag is cleared
                // only once this succeeds.
                _fileSystemWatcher.EnableRaisingEvents = true;

                _fileSystemWatcherRequiresReinitialization = false;
            }
            catch (Exception ex)
            {
                _optionalLog?.LogWarning(ex, $"The file system watcher failed to initialize for folder '{_monitoredFolder}' but will try again later.");
                // Leaving the field null and the flag set makes the next pass retry the creation.
                DisposeFileSystemWatcher();
                _fileSystemWatcherRequiresReinitialization = true;
            }

        }

        private void DisposeFileSystemWatcher()
        {
            if (_fileSystemWatcher != null)
            {
                _fileSystemWatcher.Created -= FileSystemWatcherChangeDetected;
                _fileSystemWatcher.Renamed -= FileSystemWatcherChangeDetected;
                _fileSystemWatcher.Deleted -= FileSystemWatcherChangeDetected;
                _fileSystemWatcher.Error -= FileSystemWatcherErrored;
                _fileSystemWatcher.Dispose();
                _fileSystemWatcher = null;
            }
        }

        private async Task MonitorFolderAsync()
        {
            try
            {
                int currentForceCheckIntervalMilliseconds = MinForcedCheckIntervalMilliseconds;
                bool firstFileWatcherCreation = true;
                bool fastDetectionTaskSignalWasTriggered = false;

                while (!_isDisposed)
                {
                    FileSearchFileIdentifier[] currentSnapshotToReport = Array.Empty<FileSearchFileIdentifier>();
                    bool fileWatcherHasFailedCurrentCycle = false;
                    bool changesWereReported = false;
                    bool quickReAnalysisRequired = false;

                    //WaitHandle registration should be outside the try/catch block
                    //so that any notifications that are queued while the code inside the try/catch block is running
                    //don't get lost and can be processed in the next cycle.
                    //When the registration's TaskCompletionSource wakes up, the WaitHandle registration is disabled, but calling it again
                    //is a non-concern here.
                    using (var fastDetectionTaskSignalRegistration = _fastDetectionSignal.ToTask())
                    {
                        if (!_isDisposed)
                        {
                            try
                            {
                                if (Directory.Exists(_monitoredFolder))
                                {
                                    //Create the file system watcher object if needed (it might previously failed), before enumerating the folder files
                                    //The file watcher needs to signal changes and pick up new items while/after the enumerate files call is executed below
                                    if (_fileSystemWatcherRequiresReinitialization)
                                    {
                                        // Rebuilds after the very first one count as failures,
                                        // which shortens the next wait to 10 s.
                                        if (!firstFileWatcherCreation)
                                        {
                                            fileWatcherHasFailedCurrentCycle = true;
                                            fastDetectionTaskSignalWasTriggered = false;
                                        }
                                        TryReInitializeFileSystemWatcher();
                                    }

                                    //Enumerate files and get some file information
                                    FileSearchFileIdentifier[] newSnapshot = Directory.EnumerateFiles(_monitoredFolder, "*", _recursiveWatch ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly)
                                                                     .Select((filePath) =>
                                                                     {
                                                                         try
                                                                         {
                                                                             FileInfo fileInfo = new FileInfo(filePath);
                                                                             return new FileSearchFileIdentifier(filePath, fileInfo.CreationTimeUtc);
                                                                         }
                                                                         catch
                                                                         {
                                                                             return null;
                                                                         }
                                                                     })
                                                                     .Where((fileId) => fileId != null)
                                                                     .ToArray();

                                    //Analyze the new snapshot and produce modified, current file states
                                    AnalyzeNewSnapshot(newSnapshot, out quickReAnalysisRequired, out currentSnapshotToReport);
                                }
                                else
                                {
                                    // A missing folder yields an empty snapshot, so subscribers
                                    // that last saw files receive an empty array.
                                    fileWatcherHasFailedCurrentCycle = true;
                                    fastDetectionTaskSignalWasTriggered = false;
                                    //The file system watcher might have failed because it was attached to a folder that has been deleted and recreated
                                    _fileSystemWatcherRequiresReinitialization = true;
                                }

                                //Report changes
                                if (!currentSnapshotToReport.SequenceEqual(_lastReportedSnapshot))
                                {
                                    changesWereReported = true;
                                    _folderChangesDetectedNotificationSink.NotifyAllSubscribers(currentSnapshotToReport);
                                    _lastReportedSnapshot = currentSnapshotToReport;
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failed pass reports nothing and retries within at most 10 s.
                                fileWatcherHasFailedCurrentCycle = true;
                                fastDetectionTaskSignalWasTriggered = false;

                                if (!_isDisposed)
                                {
                                    _optionalLog?.LogError(ex, $"The folder monitor for '{_monitoredFolder}' experienced a problem.");
                                }
                            }

                            currentForceCheckIntervalMilliseconds = GetForcedCheckIntervalMilliseconds(currentForceCheckIntervalMilliseconds, fileWatcherHasFailedCurrentCycle,
                                                                                                fastDetectionTaskSignalWasTriggered, quickReAnalysisRequired, changesWereReported && !firstFileWatcherCreation);

                            //Reset the first file watch creation condition, if necessary
                            //NOTE: Even if the last file watcher creation attempt failed (_fileWatcherRequiresReinitialization is true), we want to know the outcome
                            if (!_fileSystemWatcherRequiresReinitialization)
                            {
                                firstFileWatcherCreation = false;
                            }

                            //Wait for a change or timeout
                            Task forcedCheckDelayTask = Task.Delay(currentForceCheckIntervalMilliseconds);
                            Task completedTask = await Task.WhenAny(fastDetectionTaskSignalRegistration.Task, forcedCheckDelayTask).ConfigureAwait(false);
                            fastDetectionTaskSignalWasTriggered = completedTask == fastDetectionTaskSignalRegistration.Task;
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                _optionalLog?.LogDebug($"The file monitor for '{_monitoredFolder}' was cancelled and is about to exit");
            }
            catch (Exception ex)
            {
                // Before disposal the error is logged and rethrown, which faults the task; after
                // disposal it is swallowed.
                if (!_isDisposed)
                {
                    _optionalLog?.LogCritical(ex, $"The file monitor for '{_monitoredFolder}' experienced a fatal error and will stop.");
                    throw;
                }
            }
            finally
            {
                // The loop owns these objects and they are disposed only here, which is why
                // Dispose waits for this task.
                DisposeFileSystemWatcher();
                _fastDetectionSignal.Dispose();
                _folderChangesDetectedNotificationSink.Dispose();
            }
        }

        /// <summary>
        /// File state machine: a new file starts Discovered with no observed size or write time, so
        /// its first analysis always moves it to ContentsChanged. It becomes Reported only after 4
        /// s with no change and, when accessibleOnly is set, a successful open. Reported is final
        /// for as long as the file exists.
        /// </summary>
        private void AnalyzeNewSnapshot(FileSearchFileIdentifier[] newSnapshot, out bool quickReAnalysisRequired, out FileSearchFileIdentifier[] newSnapshotToReport)
        {
            //Update universe of files
            quickReAnalysisRequired = false;

            // This only adds entries. Entries missing from the new snapshot stay in the dictionary
            // until their own existence check below fails.
            foreach (FileSearchFileIdentifier file in newSnapshot)
            {
                if (!_currentFileStates.ContainsKey(file))
                {
                    //New files are added to the private universe (with 'Discovered' status)
                    _currentFileStates.Add(file, new FolderMonitorFileState(FolderMonitorFileStatus.Discovered,
                                                                            _stopwatch.ElapsedTicks));
                }
            }
            List<FileSearchFileIdentifier> currentSnapshotToReport = new List<FileSearchFileIdentifier>();
            List<FileSearchFileIdentifier> missingFileIdentifiers = new List<FileSearchFileIdentifier>();

            foreach (var universeItem in _currentFileStates)
            {
                long currentElapsedTimestamp = _stopwatch.ElapsedTicks; //NOTE: We need one elapsed timestamp per file; I don't want a delay between files to change the file status for the next round
                FileSearchFileIdentifier fileId = universeItem.Key;
                FolderMonitorFileState fileState = universeItem.Value;

                try
                {
                    //Get this file's current characteristics
                    FileInfo fileInfo = new FileInfo(fileId.FilePath);

                    // Removal is deferred to the loop below because removing from a Dictionary
                    // while enumerating it throws.
                    if (!fileInfo.Exists)
                    {
                        missingFileIdentifiers.Add(fileId); //The file might have been deleted AFTER EnumerateFiles was called and a file system notification was signalled before we got back to processing the missing files
                    }
                    else if (fileState.Status == FolderMonitorFileStatus.Reported)
                    {
                        //NOTE: this block ALWAYS REPEATS until the file is either deleted or we call FileMove/"cut" (get a disconnect/reconnect notification)
                        currentSnapshotToReport.Add(fileId);

                        _optionalLog?.LogDebug($"The folder monitor is about to report the file '{fileId.FilePath}[{fileId.FileCreationTime}]' as newly discovered and accessible");
                    }
                    else if (fileState.Status == FolderMonitorFileStatus.InvalidAttributes && !_invalidFileAttributes.Any((invalidAttr) => fileInfo.Attributes.HasFlag(invalidAttr)))
                    {
                        fileState.Status = FolderMonitorFileStatus.Discovered;
                        fileState.LastObservedFileActivityTimestamp = currentElapsedTimestamp;
                        fileState.LastObservedSize = null;
                        fileState.LastObservedWriteTime = null;
                        quickReAnalysisRequired = true;
                    }
                    else if (fileState.Status != FolderMonitorFileStatus.InvalidAttributes && _invalidFileAttributes.Any((invalidAttr) => fileInfo.Attributes.HasFlag(invalidAttr)))
                    {
                        fileState.Status = FolderMonitorFileStatus.InvalidAttributes;
                        fileState.LastObservedFileActivityTimestamp = currentElapsedTimestamp;
                    }
                    else if (fileInfo.LastWriteTimeUtc != fileState.LastObservedWriteTime || fileInfo.Length != fileState.LastObservedSize)
                    {
                        //There's new file activity that has been presumably initiated by the file creator;
                        fileState.LastObservedWriteTime = fileInfo.LastWriteTimeUtc;
                        fileState.LastObservedSize = fileInfo.Length;
                        fileState.Status = FolderMonitorFileStatus.ContentsChanged;
                        fileState.LastObservedFileActivityTimestamp = currentElapsedTimestamp;
                        quickReAnalysisRequired = true;
                    }
                    else if (_currentFileStates[fileId].Status == FolderMonitorFileStatus.ContentsChanged || _currentFileStates[fileId].Status == FolderMonitorFileStatus.Locked)
                    {
                        //There's a change requiring a stability check, but the file has not changed since its last activity was recorded
                        //Check whether the file is still locked
                        if (TimeSpan.FromSeconds((currentElapsedTimestamp - fileState.LastObservedFileActivityTimestamp) / (double)Stopwatch.Frequency) >= TimeSpan.FromMilliseconds(MinFileStabilizedIntervalMilliseconds))
                        {
                            //File has stopped changing, but check if it's locked; if it's locked, we need to wait to report
                            if (!_accessibleOnly || FileSystemUtilities.IsFileAccessible(fileId.FilePath, exclusiveAccessRequired: false))
                            {
                                currentSnapshotToReport.Add(fileId);
                                fileState.Status = FolderMonitorFileStatus.Reported;
                            }
                            else
                            {
                                //File is in use; rinse and repeat once the check timeout expires
                                fileState.Status = FolderMonitorFileStatus.Locked;
                                // Resetting the timestamp spaces the open attempts at least 4 s
                                // apart.
                                fileState.LastObservedFileActivityTimestamp = currentElapsedTimestamp;
                                quickReAnalysisRequired = true;
                            }
                        }
                        else
                        {
                            // Still inside the 4 s window; this makes the loop wake after 4 s
                            // instead of 60 s.
                            quickReAnalysisRequired = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    _optionalLog?.LogWarning(ex, $"The folder monitor could not analyze the file '{fileId.FilePath}'. It will be re-analyzed later.");
                    // Nulling the observed values makes the next successful pass see the file as
                    // changed, so it is re-stabilized rather than reported straight away.
                    fileState.Status = FolderMonitorFileStatus.GenericFault;
                    fileState.LastObservedSize = null;
                    fileState.LastObservedWriteTime = null;
                }

                fileState.LastAnalysisTimestamp = currentElapsedTimestamp;
            }

            //Clean up the universe of files (remove missing files)
            foreach (FileSearchFileIdentifier missingFileId in missingFileIdentifiers)
            {
                _currentFileStates.Remove(missingFileId);
            }

            //Re-order the snapshot to report based on discovered file creation dates
            newSnapshotToReport = currentSnapshotToReport.OrderBy(fileId => fileId.FileCreationTime).ToArray();
        }

        /// <summary>
        /// Returns one of three values, and a pending file takes priority. With a pending file and
        /// a watcher failure in the same pass, the result is 4 s.
        /// </summary>
        private int GetForcedCheckIntervalMilliseconds(int currentForcedCheckInterval, bool fileWatcherHasFailedCurrentCycle,
                                                                                       bool fileWatcherTriggered,
                                                                                       bool quickReAnalysisRequested,
                                                                                       bool changesReported)
        {
            int newForcedCheckInterval;

            if (quickReAnalysisRequested)
            {
                //If a full analysis is required because of a file that hasn't stabilized, reduce the forced check interval
                newForcedCheckInterval = MinFileStabilizedIntervalMilliseconds;
            }
            else if (fileWatcherHasFailedCurrentCycle)
            {
                //We need quicker updates when the FSW fails
                newForcedCheckInterval = MinForcedCheckIntervalMilliseconds;
            }
            else
            {
                //If we are here, we know that:
                //1) The file watcher is fine and is catching all the notifications
                //2) There are no pending file analysis
                //Optimize the folder enumerations and use the maximum 'back check' interval
                newForcedCheckInterval = MaxForcedCheckIntervalMilliseconds;
            }

            return newForcedCheckInterval;
        }
    }
}
