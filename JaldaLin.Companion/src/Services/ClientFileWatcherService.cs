/*
 * Keeps named folder watchers that a remote client creates, configures, starts, stops, lists and
 * destroys through request messages, and turns files found under a watched folder into out-of-band
 * notifications sent back to that client. A registry keyed by watcher id sits behind one lock, and
 * each entry has its own lock that guards its configuration and its running task. Starting a
 * watcher launches a background task that waits until the start response has been dispatched and
 * then monitors the folder continuously until it is stopped or the service is disposed. A watcher
 * must be stopped before its configuration is replaced or it is destroyed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JaldaLin.Companion.Exceptions.FileWatcher;
using JaldaLin.Companion.MessageHandling;
using JaldaLin.Services.Contracts.Companion.FileWatchers.Contexts;
using JaldaLin.Services.Contracts.Companion.FileWatchers.Data;
using JaldaLin.Services.Contracts.Companion.FileWatchers.Notifications;
using JaldaLin.Services.Contracts.Companion.FileWatchers.Requests;
using JaldaLin.Services.Contracts.Companion.General.Notifications;
using JaldaLin.IO;
using JaldaLin.Services.Contracts.Companion.FileWatchers.Errors;
using JaldaLin.Companion.Contexts;
using Microsoft.Extensions.Logging;
using JaldaLin.Validations;

namespace JaldaLin.Companion.Services
{
    internal class ClientFileWatcherService : IClientFileWatcherService, IDisposable
    {
        #region Private/Protected Properties

        /// <summary>
        /// Cancelled at the start of disposal; every running watcher's token is linked to it, so
        /// disposal stops all monitoring at once.
        /// </summary>
        private readonly CancellationTokenSource _disposalCancellationTokenSource;
        private readonly IClientMessagePublisher _messagePublisher;
        /// <summary>
        /// Registry of watchers keyed by FileWatcherId; reads and writes happen only while holding
        /// _fileWatcherRegistrationSync.
        /// </summary>
        private readonly Dictionary<string, FileWatcherInfo> _keyFileWatcherInfos;
        private readonly object _fileWatcherRegistrationSync;
        private readonly ILogger _log;
        /// <summary>
        /// Volatile so the flag is read fresh, but it is only set inside the registration lock,
        /// which is where it is checked.
        /// </summary>
        private volatile bool _isDisposed;

        /// <summary>
        /// Per-watcher state; Configuration, CancellationTokenSource and FileWatcherTask are
        /// changed only while holding SyncLock.
        /// </summary>
        private sealed class FileWatcherInfo
        {
            public FileWatcherInfo(
                string fileWatcherId,
                FileWatcherConfiguration configuration)
            {
                FileWatcherId = fileWatcherId;
                Configuration = configuration;
                SyncLock = new object();
            }

            public string FileWatcherId { get; }

            /// <summary>
            /// Stays true until StopFileWatcherAsync clears the task, even if the monitoring task
            /// has already ended on its own after a failure.
            /// </summary>
            public bool IsMonitoringForFiles => FileWatcherTask != null;

            public CancellationTokenSource CancellationTokenSource { get; set; }

            public FileWatcherConfiguration Configuration { get; set; }

            public Task FileWatcherTask { get; set; }

            public object SyncLock { get; }
        }

        #endregion

        #region Constructors

        public ClientFileWatcherService(
             IClientMessagePublisher messagePublisher,
             ILogger<ClientFileWatcherService> log)
        {
            Requires.NotNull(messagePublisher, nameof(messagePublisher));
            Requires.NotNull(log, nameof(log));

            _log = log;

            _messagePublisher = messagePublisher;
            _disposalCancellationTokenSource = new CancellationTokenSource();

            _keyFileWatcherInfos = new Dictionary<string, FileWatcherInfo>();
            _fileWatcherRegistrationSync = new object();

            _isDisposed = false;
        }

        #endregion

        #region Service Implementation

        public Task<IReadOnlyMessageContext<FileWatcherSetNotificationMessage>> SetFileWatcherAsync(
            IReadOnlyMessageContext<FileWatcherSetRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));

            // Normalizing to a full path lets the duplicate check below match different spellings
            // of the same folder, such as a relative path and its absolute form.
            var monitoredPath = Path.GetFullPath(request.Message.FileWatcherConfiguration.MonitoredPath);

            if (!Directory.Exists(monitoredPath))
                throw new JaldaLinCompanionFileWatcherNotFoundException($"The path '{monitoredPath}' cannot be found.");

            var fileWatcherIdentityContext = request.GetContext<FileWatcherIdentityMessageContext>();
            var newFileWatcherConfiguration = request.Message.FileWatcherConfiguration;

            // The request's own configuration object is updated, so both the stored configuration
            // and the returned notification carry the normalized path.
            newFileWatcherConfiguration.MonitoredPath = monitoredPath;

            // Monitor locks are reentrant, so the nested lock taken inside TryGetFileWatcher on
            // this same object does not block.
            lock (_fileWatcherRegistrationSync)
            {
                ThrowIfDisposed();

                var existingFileWatcherInfo = TryGetFileWatcher(fileWatcherIdentityContext);

                if (existingFileWatcherInfo == null)
                {
                    // Only a brand-new id is checked against existing registrations, using exact
                    // string equality on the normalized paths.
                    if (_keyFileWatcherInfos.Values.Any(registeredInfo => registeredInfo.Configuration.MonitoredPath == newFileWatcherConfiguration.MonitoredPath))
                        throw new JaldaLinCompanionFileWatcherDuplicateException($"There is already a file watcher monitoring the folder '{newFileWatcherConfiguration.MonitoredPath}'");

                    existingFileWatcherInfo = new FileWatcherInfo(
                        fileWatcherIdentityContext.FileWatcherId,
                        newFileWatcherConfiguration);

                    _keyFileWatcherInfos[fileWatcherIdentityContext.FileWatcherId] = existingFileWatcherInfo;
                }
                else
                {
                    // The registration lock is held first and the entry lock second, the same
                    // order Dispose uses.
                    lock (existingFileWatcherInfo.SyncLock)
                    {
                        // Replacing the configuration of a running watcher is refused; the running
                        // task reads Configuration when it begins monitoring.
                        if (existingFileWatcherInfo.IsMonitoringForFiles)
                            throw new JaldaLinCompanionFileWatcherInvalidStateException("Unable to set the configuration while the file watcher is active.");

                        existingFileWatcherInfo.Configuration = newFileWatcherConfiguration;
                    }
                }
            }

            var notification = request.CloneFor(
                new FileWatcherSetNotificationMessage
                {
                    FileWatcherConfiguration = newFileWatcherConfiguration
                });

            return Task.FromResult(notification);
        }

        public Task<IReadOnlyMessageContext<FileWatcherResolvedNotificationMessage>> GetFileWatcherAsync(
            IReadOnlyMessageContext<FileWatcherResolveRequestMessage> request)
        {
            var fileWatcherIdentityContext = request.GetContext<FileWatcherIdentityMessageContext>();
            var fileWatcherInfo = GetFileWatcher(fileWatcherIdentityContext);

            // Taking the entry lock keeps the configuration from being swapped by
            // SetFileWatcherAsync while the notification is built.
            lock (fileWatcherInfo.SyncLock)
            {
                var notification = request.CloneFor(
                    new FileWatcherResolvedNotificationMessage
                    {
                        FileWatcherConfiguration = fileWatcherInfo.Configuration
                    });

                return Task.FromResult(notification);
            }
        }

        public Task<IReadOnlyMessageContext<FileWatcherStartedNotificationMessage>> StartFileWatcherAsync(
            IReadOnlyMessageContext<FileWatcherStartRequestMessage> request)
        {
            var fileWatcherIdentityContext = request.GetContext<FileWatcherIdentityMessageContext>();
            var messageStageContext = request.GetContext<ProcessingStageMessageContext>();

            var fileWatcherInfo = GetFileWatcher(fileWatcherIdentityContext);

            lock (fileWatcherInfo.SyncLock)
            {
                // The check, the directory test and the assignment of FileWatcherTask all happen
                // under the same lock, so two concurrent start requests cannot both launch a task.
                if (fileWatcherInfo.IsMonitoringForFiles)
                    throw new JaldaLinCompanionFileWatcherInvalidStateException("File watcher is already started");

                if (!Directory.Exists(fileWatcherInfo.Configuration.MonitoredPath))
                    throw new JaldaLinCompanionFileWatcherNotFoundException($"Folder '{fileWatcherInfo.Configuration.MonitoredPath}' could not be found.");

                // Ignores the token it receives and captures the start request, so every file
                // notification is an out-of-band clone of that request.
                Task onFileAvailable(string filePath, CancellationToken cancellationToken)
                {
                    return OnFileDiscoveredAsync(filePath, request);
                }

                // A separate source per run lets StopFileWatcherAsync cancel just this watcher,
                // while the linked source below also reacts to disposal.
                var watcherCancellationTokenSource = new CancellationTokenSource();

                fileWatcherInfo.CancellationTokenSource = watcherCancellationTokenSource;

                var combinedCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(_disposalCancellationTokenSource.Token, watcherCancellationTokenSource.Token);

                async Task MonitorFolderAsync()
                {
                    try
                    {
                        //
                        // Prevent the browser from racing us before it's had a chance to acknowledge the response for this request. If we don't wait, the file watcher can sometimes send the
                        // file available notification, out of the blue, before the client has had a chance to acknowledge the response to this request.
                        //

                        await messageStageContext.DispatchedToBrowserTaskSource.Task;

                        // Runs until the combined token is cancelled; a cancellation surfaces as
                        // OperationCanceledException, which is swallowed below as a normal stop.
                        await FileSystemUtilities.GetFilesAsync(
                            FileSearchOptions
                                .In(fileWatcherInfo.Configuration.MonitoredPath)
                                .AccessibleOnly()
                                .Recursive(fileWatcherInfo.Configuration.IsRecursive)
                                .SetCancellationToken(combinedCancellationTokenSource.Token)
                                .SetCallback(onFileAvailable, true)
                                .ActivateContinuousMonitoring());
                    }
                    catch (OperationCanceledException)
                    {
                    }
                    catch (Exception ex)
                    {
                        _log.LogError(ex, $"File watcher '{fileWatcherInfo?.FileWatcherId}' monitoring folder '{fileWatcherInfo?.Configuration?.MonitoredPath}' has failed");

                        //
                        // Seriously bad thing has happened. Just send an error notification and stop the watcher.
                        //

                        try
                        {
                            // The error goes to the client as an out-of-band message tied to the
                            // start request; a failure to send is only logged so the task still
                            // ends quietly.
                            await _messagePublisher.SendMessageAsync(request.OutOfBandCloneFor(
                                new ErrorNotificationMessage
                                {
                                    Error = new FileWatcherError
                                    {
                                        DisplayMessage = $"The file watcher monitoring the path '{fileWatcherInfo?.Configuration?.MonitoredPath}' has unexpectedly failed.",
                                        Details = ex.Message
                                    }
                                }));
                        }
                        catch (Exception sendEx)
                        {
                            _log.LogError(sendEx, $"File watcher '{fileWatcherInfo?.FileWatcherId}' failed to send an error notification.");
                        }
                    }
                    finally
                    {
                        // Both sources are disposed when the task ends, which is why a later
                        // Cancel from StopFileWatcherAsync can throw ObjectDisposedException.
                        combinedCancellationTokenSource.Dispose();
                        watcherCancellationTokenSource.Dispose();
                    }
                }

                // The task is stored before the lock is released, so IsMonitoringForFiles becomes
                // true before any other request can observe the entry.
                fileWatcherInfo.FileWatcherTask = Task.Run(MonitorFolderAsync);

                var notification = request.CloneFor(
                    new FileWatcherStartedNotificationMessage());

                return Task.FromResult(notification);
            }
        }

        public async Task<IReadOnlyMessageContext<FileWatcherStoppedNotificationMessage>> StopFileWatcherAsync(
            IReadOnlyMessageContext<FileWatcherStopRequestMessage> request)
        {
            var fileWatcherIdentityContext = request.GetContext<FileWatcherIdentityMessageContext>();
            var fileWatcherInfo = GetFileWatcher(fileWatcherIdentityContext);

            Task fileWatcherTaskToWaitFor;

            lock (fileWatcherInfo.SyncLock)
            {
                // A watcher whose task already failed still counts as monitoring here, so Stop is
                // the way to reset it before Destroy or a new Set.
                if (!fileWatcherInfo.IsMonitoringForFiles)
                    throw new JaldaLinCompanionFileWatcherInvalidStateException("File watcher is already stopped");

                fileWatcherTaskToWaitFor = fileWatcherInfo.FileWatcherTask;

                try
                {
                    fileWatcherInfo.CancellationTokenSource?.Cancel();
                }
                catch(ObjectDisposedException)
                {
                    //
                    // This might be expected if the file watcher has failed. That's okay.
                    //
                }

                // Clearing both fields marks the watcher as stopped immediately, even though the
                // task may still be winding down.
                fileWatcherInfo.FileWatcherTask = null;
                fileWatcherInfo.CancellationTokenSource = null;
            }

            // The wait happens outside the lock because C# does not allow await inside a lock
            // block. WhenAny with a single task completes when that task ends, whether it
            // finished, faulted or was cancelled, and does not rethrow its exception.
            if (fileWatcherTaskToWaitFor != null)
                await Task.WhenAny(new [] { fileWatcherTaskToWaitFor });

            return request.CloneFor(
                new FileWatcherStoppedNotificationMessage());
        }

        /// <summary>
        /// Removal requires the watcher to be stopped first; an unknown id throws the not-found
        /// exception from GetFileWatcher.
        /// </summary>
        public Task<IReadOnlyMessageContext<FileWatcherDestroyedNotificationMessage>> DestroyFileWatcherAsync(
            IReadOnlyMessageContext<FileWatcherDestroyRequestMessage> request)
        {
            var fileWatcherContext = request.GetContext<FileWatcherIdentityMessageContext>();

            lock (_fileWatcherRegistrationSync)
            {
                ThrowIfDisposed();

                var fileWatcherInfo = GetFileWatcher(fileWatcherContext);

                // This reads the task state without the entry lock, relying on the registration
                // lock held around the check.
                if (fileWatcherInfo.IsMonitoringForFiles)
                    throw new JaldaLinCompanionFileWatcherInvalidStateException("Unable to destroy a file watcher when it's still active.");

                _keyFileWatcherInfos.Remove(fileWatcherInfo.FileWatcherId);
            }

            var notification = request.CloneFor(
                new FileWatcherDestroyedNotificationMessage());

            return Task.FromResult(notification);
        }

        public Task<IReadOnlyMessageContext<FileWatcherListedNotificationMessage>> ListRegisteredFileWatchersAsync(
            IReadOnlyMessageContext<FileWatcherListRequestMessage> request)
        {
            lock (_fileWatcherRegistrationSync)
            {
                ThrowIfDisposed();

                // ToArray copies the keys while the lock is held, so the response is a snapshot
                // that later registrations do not change.
                var response =
                    new FileWatcherListedNotificationMessage
                    {
                        FileWatcherIds = _keyFileWatcherInfos.Keys.ToArray()
                    };

                var notification = request.CloneFor(response);
                return Task.FromResult(notification);
            }
        }

        #endregion

        #region IDisposable Support
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A second call, or a call with disposing false, does nothing.
            if(disposing && !_isDisposed)
            {
                // Cancelling before taking the lock starts shutting down every monitoring task, so
                // the waits below can end instead of blocking on folders that are still being
                // watched.
                _disposalCancellationTokenSource.Cancel();

                lock (_fileWatcherRegistrationSync)
                {
                    // Set inside the lock, so any registry operation that acquires the lock
                    // afterwards throws ObjectDisposedException.
                    _isDisposed = true;

                    foreach (var fileWatcherInfo in _keyFileWatcherInfos.Values)
                    {
                        lock (fileWatcherInfo.SyncLock)
                        {
                            // A blocking wait on each running task's completion; WhenAny keeps a
                            // faulted or cancelled task from throwing out of Dispose.
                            if (fileWatcherInfo.FileWatcherTask != null)
                                Task.WhenAny(new []{ fileWatcherInfo.FileWatcherTask }).Wait();
                        }
                    }

                    _keyFileWatcherInfos.Clear();
                    // Disposed only after all waits, when no monitoring task still depends on the
                    // linked token.
                    _disposalCancellationTokenSource.Dispose();
                }
            }
        }
        #endregion

        #region Private/Protected Members

        /// <summary>
        /// Callers invoke this while holding _fileWatcherRegistrationSync so the flag cannot change
        /// between the check and the registry access.
        /// </summary>
        private void ThrowIfDisposed()
        {
            if (_isDisposed)
                throw new ObjectDisposedException(nameof(ClientFileWatcherService));
        }

        /// <summary>
        /// Called once for each file that the folder search reports; any send failure is logged and
        /// swallowed so a single failed notification does not stop monitoring.
        /// </summary>
        private async Task OnFileDiscoveredAsync(
            string newFilePath,
            IReadOnlyMessageContext<FileWatcherStartRequestMessage> originalStartFileWatcherRequest)
        {
            try
            {
                var messageOutOfBand =
                    originalStartFileWatcherRequest.OutOfBandCloneFor(
                        new FileWatcherFileAvailableNotificationMessage
                        {
                            FilePath = newFilePath
                        });

                await _messagePublisher.SendMessageAsync(messageOutOfBand);
            }
            catch (Exception ex)
            {
                _log.LogError(ex, "The file logger was unable to deliver a notification");
            }
        }

        /// <summary>
        /// Same lookup as TryGetFileWatcher but turns a missing id into the not-found exception;
        /// the registration lock is released before the caller takes the entry lock.
        /// </summary>
        private FileWatcherInfo GetFileWatcher(FileWatcherIdentityMessageContext fileWatcherContext)
        {
            var existingFileWatcherInfo = TryGetFileWatcher(fileWatcherContext);

            if (existingFileWatcherInfo == null)
                throw new JaldaLinCompanionFileWatcherNotFoundException();

            return existingFileWatcherInfo;
        }

        /// <summary>
        /// Returns null for an unknown id; a null context or a blank id fails the Requires checks,
        /// and a disposed service throws ObjectDisposedException.
        /// </summary>
        private FileWatcherInfo TryGetFileWatcher(FileWatcherIdentityMessageContext fileWatcherContext)
        {
            Requires.NotNull(fileWatcherContext, nameof(fileWatcherContext));
            Requires.NotNullOrWhiteSpace(fileWatcherContext.FileWatcherId, nameof(fileWatcherContext.FileWatcherId));

            lock (_fileWatcherRegistrationSync)
            {
                ThrowIfDisposed();

                _keyFileWatcherInfos.TryGetValue(
                    fileWatcherContext.FileWatcherId,
                    out var existingFileWatcherInfo);

                return existingFileWatcherInfo;
            }
        }

        #endregion
    }
}
