using JaldaLin.Companion.Configuration;
using JaldaLin.Companion.Contexts;
using JaldaLin.Companion.Exceptions.FileSystem;
using JaldaLin.Companion.MessageHandling;
using JaldaLin.Companion.Platform;
using JaldaLin.IO;
using JaldaLin.Multithreading;
using JaldaLin.Services.Contracts.Companion.FileSystem.Contexts;
using JaldaLin.Services.Contracts.Companion.FileSystem.Data;
using JaldaLin.Services.Contracts.Companion.FileSystem.Notifications;
using JaldaLin.Services.Contracts.Companion.FileSystem.Requests;
using JaldaLin.Services.Contracts.Companion.General.Contexts;
using JaldaLin.Validations;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin.Companion.Services
{
    /// <summary>
    /// Provides file system functionality.
    /// </summary>
    /// <seealso cref="IClientFileSystemService" />
    internal class ClientFileSystemService : IClientFileSystemService
    {
        #region Fields

        /// <summary>
        /// The configuration of the current service instance.
        /// </summary>
        private readonly ServiceConfiguration<JaldaLin.Services.Contracts.Companion.FileSystem.Data.FileSystemServiceConfiguration> _configuration;

        /// <summary>
        /// Indicator of whether or not this service instance has been disposed.
        /// </summary>
        private volatile bool _isDisposed;

        /// <summary>
        /// A dictionary of locks for currently locked files, by lock token id.
        /// </summary>
        private readonly Dictionary<string, FileLockTokenInfo> _lockTokens = new Dictionary<string, FileLockTokenInfo>();

        /// <summary>
        /// An object used to synchronize access between multiple threads to the lock tokens dictionary.
        /// </summary>
        /// <remarks>
        /// Locking needs to be explicit as retrieving a reference to the file lock is tied to the
        /// operation on the file, not to the lock itself.
        /// </remarks>
        private readonly object _lockTokensSync = new object();

        /// <summary>
        /// The message publisher service.
        /// </summary>
        private readonly IClientMessagePublisher _messagePublisher;

        /// <summary>
        /// The platform utilities service to use when working with the file system.
        /// </summary>
        private readonly IPlatformUtilities _platformUtilities;

        /// <summary>
        /// The logger instance to use to log messages.
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// A cancellation token source used to cancel asynchronous file operations when this service is disposed.
        /// </summary>
        private readonly CancellationTokenSource _disposalCancellationTokenSource = new CancellationTokenSource();

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientFileSystemService" /> class.
        /// </summary>
        /// <param name="messagePublisher">The message publisher service.</param>
        /// <param name="platformUtilities">The platform utilities service to use when working with the file system.</param>
        /// <param name="logger">The logger to use to log messages.</param>
        public ClientFileSystemService(IClientMessagePublisher messagePublisher, IPlatformUtilities platformUtilities, ILogger<IClientFileSystemService> logger)
        {
            Requires.NotNull(platformUtilities, nameof(platformUtilities));
            Requires.NotNull(logger, nameof(logger));
            Requires.NotNull(messagePublisher, nameof(messagePublisher));

            this._platformUtilities = platformUtilities;
            this._messagePublisher = messagePublisher;
            this._logger = logger;
            this._configuration = new ServiceConfiguration<JaldaLin.Services.Contracts.Companion.FileSystem.Data.FileSystemServiceConfiguration>();
        }
        #endregion

        #region IClientFileSystemService Members

        /// <summary>
        /// Asynchronously configures this service instance.
        /// </summary>
        /// <param name="request">The message representing the service configuration operation request.</param>
        /// <returns>
        /// A task that represents the asynchronous operation. The task result contains the message context with the notification message for when the operation is complete.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="request" /> is <see langword="null" />.</exception>
        public Task<IReadOnlyMessageContext<FileSystemServiceConfiguredNotificationMessage>> ConfigureServiceAsync(IReadOnlyMessageContext<FileSystemConfigureServiceRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            ThrowIfDisposed();

            this._configuration.Value = request.Message.ServiceConfiguration;


            return Task.FromResult(request.CloneFor(new FileSystemServiceConfiguredNotificationMessage() { ServiceConfiguration = request.Message.ServiceConfiguration }));
        }

        public Task<IReadOnlyMessageContext<FileSystemFileLocksListedNotificationMessage>> ListFileLocks(IReadOnlyMessageContext<FileSystemListFileLocksRequestMessage> request)
        {
            lock (_lockTokensSync)
            {
                ThrowIfDisposed();
                var lockTokenIds = _lockTokens.Keys.ToArray();

                return Task.FromResult(request.CloneFor(new FileSystemFileLocksListedNotificationMessage() { FileLockIds = lockTokenIds }));
            }
        }

        public Task<IReadOnlyMessageContext<FileSystemFileLockResolvedNotificationMessage>> ResolveFileLock(IReadOnlyMessageContext<FileSystemResolveFileLockRequestMessage> request)
        {
            lock (_lockTokensSync)
            {
                ThrowIfDisposed();
                var fileLockId = request.GetContext<FileSystemLockTokenIdentityMessageContext>().FileLockTokenId;
                var fileLock = GetFileLockToken(fileLockId);
                return Task.FromResult(request.CloneFor(new FileSystemFileLockResolvedNotificationMessage() { FileLockConfiguration = fileLock.Configuration }, new FileSystemPathMessageContext { Path = fileLock.FileStreamReservationLockToken.FullFilePath }));
            }
        }

        /// <summary>
        /// Asynchronously creates a folder at the specified path.
        /// </summary>
        /// <param name="request">The message representing the operation request.</param>
        /// <returns>
        /// A task that represents the asynchronous operation. The task result contains the message context with the notification message for when the operation is complete.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="request"/> is <see langword="null" />.</exception>
        /// <exception cref="System.ObjectDisposedException">This service instance has been disposed.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotAccessibleException"><see cref="JaldaLinCompanionFileSystemPathNotAccessibleException.HasUnderlyingIOException"/> and <see cref="JaldaLinCompanionFileSystemPathNotAccessibleException.InnerException"/> are set.</exception>
        public Task<IReadOnlyMessageContext<FileSystemFolderCreatedNotificationMessage>> CreateFolderAsync(IReadOnlyMessageContext<FileSystemCreateFolderRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            ThrowIfDisposed();

            var requestPathContext = request.GetContext<FileSystemPathMessageContext>();

            try
            {
                FileSystemUtilities.CreateFolder(requestPathContext.Path);
            }
            catch (Exception ex)
            {
                InvestigatePathProblem(ex, requestPathContext.Path);
            }

            return Task.FromResult(request.CloneFor(new FileSystemFolderCreatedNotificationMessage()));
        }

        /// <summary>
        /// Asynchronously enumerates and lists the contents of a folder based on the specified path.
        /// </summary>
        /// <param name="request">The message representing the operation request.</param>
        /// <returns>
        /// A task that represents the asynchronous operation. The task result contains the message context with the notification message for when the operation is complete.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="request"/> is <see langword="null" />.</exception>
        /// <exception cref="System.ObjectDisposedException">This service instance has been disposed.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotAccessibleException"><see cref="JaldaLinCompanionFileSystemPathNotAccessibleException.HasUnderlyingIOException"/> and <see cref="JaldaLinCompanionFileSystemPathNotAccessibleException.InnerException"/> are set.</exception>
        public Task<IReadOnlyMessageContext<FileSystemFolderContentsListedNotificationMessage>> ListFolderContents(IReadOnlyMessageContext<FileSystemListFolderContentsRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            ThrowIfDisposed();
            FileSystemPathMessageContext fileSystemPathContext = request.GetContext<FileSystemPathMessageContext>();
            FileSystemFolderContentsMessageContext fileSystemFolderContentsContext = request.GetContext<FileSystemFolderContentsMessageContext>();

            IReadOnlyMessageContext<FileSystemFolderContentsListedNotificationMessage> response = null!;
            string[] folderPaths = Array.Empty<string>();
            string[] filePaths = Array.Empty<string>();
            try
            {
                folderPaths = Directory.EnumerateDirectories(fileSystemPathContext.Path, "*", SearchOption.TopDirectoryOnly).ToArray();
                filePaths = Directory.GetFiles(fileSystemPathContext.Path, "*", SearchOption.TopDirectoryOnly);

                response = request.CloneFor(new FileSystemFolderContentsListedNotificationMessage()
                {
                    FolderCount = folderPaths.Length,
                    FileCount = filePaths.Length,
                });

                // now send messages in separate task so as not to disrupt the scenario where we presently return the response to the message at hand
                _ = Task.Run(async () =>
                {
                    try
                    {
                        // first let the response at hand get dispatched to the browser and processed, because it contains the necessary information
                        // to know for how many path discovery messages the requester (browser) must wait
                        await response.GetContext<ProcessingStageMessageContext>().DispatchedToBrowserTaskSource.Task;

                        foreach (string filePath in filePaths)
                        {
                            var msg = request.OutOfBandCloneFor(new FileSystemFolderContentsListedEntryDiscoveredNotificationMessage { Path = filePath, IsFolder = false });
                            await _messagePublisher.SendMessageAsync(msg, false);
                        }


                        foreach (string folderPath in folderPaths)
                        {
                            var msg = request.OutOfBandCloneFor(new FileSystemFolderContentsListedEntryDiscoveredNotificationMessage { Path = folderPath, IsFolder = true });
                            await _messagePublisher.SendMessageAsync(msg, false);
                        }
                    }
                    // the file system service has been disposed in the mean time with the response at hand (and probably all remaining content) still unsent 
                    catch (OperationCanceledException) { }
                    // an unhandled exception has has materialized during sending notifications - though this task is no longer awaited by anyone, the exception may still cause havoc since it remains unobserved
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, $"File system service has failed sending a file system entry notification when requested to list the contents of the folder '{fileSystemPathContext.Path}'.");
                    }
                });
            }
            catch (Exception ex)
            {
                InvestigatePathProblem(ex, fileSystemPathContext.Path);
            }

            return Task.FromResult(response);
        }

        /// <summary>
        /// Asynchronously creates a file at the specified path and acquires a lock on that file to prevent other processes from accessing it.
        /// </summary>
        /// <param name="request">The message representing the operation request.</param>
        /// <returns>
        /// A task that represents the asynchronous operation. The task result contains the message context with the notification message for when the operation is complete.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="request"/> is <see langword="null" />.</exception>
        /// <exception cref="System.ObjectDisposedException">This service instance has been disposed.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotFoundException">The specified path, file name or both exceed the system-defined maximum length.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotAccessibleException"><See cref="JaldaLinCompanionFileSystemPathNotFoundException.HasUnderlyingIOException"/> and <see cref="JaldaLinCompanionFileSystemPathNotAccessibleException.InnerException"/> are set.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemLockTokenInvalidException">The new lock id is already in use for another lock.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotAccessibleException">The path is already in use by another lock.</exception>
        public async Task<IReadOnlyMessageContext<FileSystemFileCreatedNotificationMessage>> CreateFileAsync(IReadOnlyMessageContext<FileSystemCreateFileRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            Requires.NotNull(request.Message, nameof(request.Message));
            Requires.NotNull(request.Message.FileLockConfiguration, nameof(request.Message.FileLockConfiguration));
            ThrowIfDisposed();
            
            var fileSystemPathContext = request.GetContext<FileSystemPathMessageContext>();
            var fileSystemLockTokenIdentityContext = request.GetContext<FileSystemLockTokenIdentityMessageContext>();

            try
            {
                FileSystemUtilities.CreateFolderFromFileName(fileSystemPathContext.Path);
                var fileStream = new FileStream(fileSystemPathContext.Path, FileMode.CreateNew);

                try
                {
                    if (request.Message.PreallocatedFileSize > 0)
                    {
                        fileStream.SetLength(request.Message.PreallocatedFileSize);
                        fileStream.Position = 0;
                    }

                    var fileStreamLock = new FileStreamReservationLockToken(fileStream, ResourceLockTokenType.Exclusive, ResourceLockOptions.Default);

                    try
                    {
                        await AcquireAndRegisterFileLockAsync(request.Message.FileLockConfiguration, fileSystemLockTokenIdentityContext.FileLockTokenId, fileStreamLock);
                    }
                    catch (Exception)
                    {
                        fileStreamLock.Dispose();
                        throw;
                    }
                }
                catch (Exception)
                {
                    fileStream.Dispose();
                    FileSystemUtilities.DeleteFile(fileSystemPathContext.Path);
                    throw;
                }
            }
            catch (Exception ex)
            {
                InvestigatePathProblem(ex, fileSystemPathContext.Path);
            }

            return request.CloneFor(new FileSystemFileCreatedNotificationMessage() { FileLockConfiguration = request.Message.FileLockConfiguration });
        }

        /// <summary>
        /// Asynchronously acquires a file lock on the specified file.
        /// </summary>
        /// <param name="request">The message representing the operation request.</param>
        /// <returns>
        /// A task that represents the asynchronous operation. The task result contains the message context with the notification message for when the operation is complete.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="request"/> is <see langword="null" />.</exception>
        /// <exception cref="System.ObjectDisposedException">This service instance has been disposed.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotFoundException">The specified path does not exist.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotAccessibleException"><See cref="JaldaLinCompanionFileSystemPathNotFoundException.HasUnderlyingIOException"/> and <see cref="JaldaLinCompanionFileSystemPathNotAccessibleException.InnerException"/> are set.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemLockTokenInvalidException">The new lock id is already in use for another lock.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotAccessibleException">The path is already in use by another lock.</exception>
        public async Task<IReadOnlyMessageContext<FileSystemFileLockAcquiredNotificationMessage>> AcquireFileLockAsync(IReadOnlyMessageContext<FileSystemAcquireFileLockRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            Requires.NotNull(request.Message, nameof(request.Message));
            Requires.NotNull(request.Message.FileLockConfiguration, nameof(request.Message.FileLockConfiguration));
            ThrowIfDisposed();

            var fileSystemPathContext = request.GetContext<FileSystemPathMessageContext>();
            var fileSystemLockTokenIdentityContext = request.GetContext<FileSystemLockTokenIdentityMessageContext>();
            try
            {
                var fileLock = new FileStreamReservationLockToken(fileSystemPathContext.Path, FileMode.Open, FileAccess.ReadWrite, ResourceLockOptions.Default);

                try
                {
                    await AcquireAndRegisterFileLockAsync(request.Message.FileLockConfiguration, fileSystemLockTokenIdentityContext.FileLockTokenId, fileLock);
                }
                catch (Exception)
                {
                    fileLock.Dispose();
                    throw;
                }
            }
            catch (Exception ex)
            {
                InvestigatePathProblem(ex, fileSystemPathContext.Path);
            }

            return request.CloneFor(new FileSystemFileLockAcquiredNotificationMessage() { FileLockConfiguration = request.Message.FileLockConfiguration });
        }

        /// <summary>
        /// Asynchronously releases a file lock.
        /// </summary>
        /// <param name="request">The message representing the operation request.</param>
        /// <returns>
        /// A task that represents the asynchronous operation. The task result contains the message context with the notification message for when the operation is complete.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="request"/> is <see langword="null" />.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemLockTokenInvalidException">The specified lock token identifier does not correspond to any currently existing file lock on this service.</exception>
        public Task<IReadOnlyMessageContext<FileSystemFileLockReleasedNotificationMessage>> ReleaseFileLockAsync(IReadOnlyMessageContext<FileSystemReleaseFileLockRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            ThrowIfDisposed();

            var fileSystemLockTokenIdentityContext = request.GetContext<FileSystemLockTokenIdentityMessageContext>();

            lock (_lockTokensSync)
            {
                ThrowIfDisposed();
                var fileLock = GetFileLockToken(fileSystemLockTokenIdentityContext.FileLockTokenId);
                fileLock.Dispose();
                _lockTokens.Remove(fileSystemLockTokenIdentityContext.FileLockTokenId);
            }

            return Task.FromResult(request.CloneFor(new FileSystemFileLockReleasedNotificationMessage()));
        }

        /// <summary>
        /// Asynchronously deletes a file at the specified path.
        /// </summary>
        /// <param name="request">The message representing the operation request.</param>
        /// <returns>
        /// A task that represents the asynchronous operation. The task result contains the message context with the notification message for when the operation is complete.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="request"/> is <see langword="null" />.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotFoundException">The specified path does not exist.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotAccessibleException"><See cref="JaldaLinCompanionFileSystemPathNotFoundException.HasUnderlyingIOException"/> and <see cref="JaldaLinCompanionFileSystemPathNotAccessibleException.InnerException"/> are set.</exception>
        public async Task<IReadOnlyMessageContext<FileSystemFileDeletedNotificationMessage>> DeleteFileAsync(IReadOnlyMessageContext<FileSystemDeleteFileRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            ThrowIfDisposed();

            var fileSystemPathContext = request.GetContext<FileSystemPathMessageContext>();
            string filePath = fileSystemPathContext.Path;
            bool wasMovedToRecycleBin = false;

            try
            {
                if (request.Message.MoveToRecycleBin)
                {
                    await _platformUtilities.MoveToRecycleBin(filePath, false);
                    wasMovedToRecycleBin = true;
                }
                else
                {
                    FileSystemUtilities.DeleteFile(filePath);
                }
            }
            catch (Exception ex)
            {
                InvestigatePathProblem(ex, filePath);
            }

            return request.CloneFor(new FileSystemFileDeletedNotificationMessage() { MovedToRecycleBin = wasMovedToRecycleBin });
        }

        /// <summary>
        /// Asynchronously deletes a folder at the specified path.
        /// </summary>
        /// <param name="request">The message representing the operation request.</param>
        /// <returns>
        /// A task that represents the asynchronous operation. The task result contains the message context with the notification message for when the operation is complete.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="request"/> is <see langword="null" />.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotFoundException">The specified path does not exist.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotAccessibleException"><See cref="JaldaLinCompanionFileSystemPathNotFoundException.HasUnderlyingIOException"/> and <see cref="JaldaLinCompanionFileSystemPathNotAccessibleException.InnerException"/> are set.</exception>
        public async Task<IReadOnlyMessageContext<FileSystemFolderDeletedNotificationMessage>> DeleteFolderAsync(IReadOnlyMessageContext<FileSystemDeleteFolderRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            ThrowIfDisposed();

            var fileSystemPathContext = request.GetContext<FileSystemPathMessageContext>();
            string folderPath = fileSystemPathContext.Path;
            bool wasMovedToRecycleBin = false;

            try
            {
                if (request.Message.MoveToRecycleBin)
                {
                    await _platformUtilities.MoveToRecycleBin(folderPath, false);
                    wasMovedToRecycleBin = true;
                }
                else
                {
                    FileSystemUtilities.DeleteFolder(folderPath, DeleteOptions.Default);
                }
            }
            catch (Exception ex)
            {
                InvestigatePathProblem(ex, folderPath);
            }

            return request.CloneFor(new FileSystemFolderDeletedNotificationMessage() { MovedToRecycleBin = wasMovedToRecycleBin });
        }

        /// <summary>
        /// Asynchronously extracts the contents of a file, starting from the specified position and reading at most a specified number of bytes.
        /// </summary>
        /// <param name="request">The message representing the operation request.</param>
        /// <returns>
        /// A task that represents the asynchronous operation. The task result contains the message context with the notification message for when the operation is complete.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="request"/> is <see langword="null" />.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotFoundException">The specified path does not exist.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotAccessibleException"><See cref="JaldaLinCompanionFileSystemPathNotFoundException.HasUnderlyingIOException"/> and <see cref="JaldaLinCompanionFileSystemPathNotAccessibleException.InnerException"/> are set.</exception>
        public async Task<IReadOnlyMessageContext<FileSystemFileContentsReadNotificationMessage>> GetFileContentsAsync(IReadOnlyMessageContext<FileSystemReadFileContentsRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            ThrowIfDisposed();

            long responseDataLength = 0;
            long responseDataPosition = 0;
            string responseBase64Data = string.Empty;

            var fileSystemLockTokenIdentityContext = request.GetContext<FileSystemLockTokenIdentityMessageContext>();

            var fileLockToken = GetFileLockToken(fileSystemLockTokenIdentityContext.FileLockTokenId);

            try
            {
                var fileStream = await fileLockToken.FileStreamReservationLockToken.GetResourceAsync();

                if (request.Message.Position != null)
                {
                    fileStream.Position = request.Message.Position.Value;
                }

                responseDataPosition = fileStream.Position;
                var dataBuffer = new byte[request.Message.MaxBytesToRead ?? fileStream.Length - responseDataPosition];
                responseDataLength = fileStream.Read(dataBuffer, 0, dataBuffer.Length);
                responseBase64Data = Convert.ToBase64String(dataBuffer, 0, (int)responseDataLength);
            }
            catch (Exception ex)
            {
                InvestigatePathProblem(ex, fileLockToken.FileStreamReservationLockToken.FullFilePath);
            }

            return request.CloneFor(new FileSystemFileContentsReadNotificationMessage() { Position = responseDataPosition, BytesRead = responseDataLength, Base64EncodedContents = responseBase64Data });
        }

        /// <summary>
        /// Asynchronously extracts information about a file or folder at a specific path.
        /// </summary>
        /// <param name="request">The message representing the operation request.</param>
        /// <returns>
        /// A task that represents the asynchronous operation. The task result contains the message context with the notification message for when the operation is complete.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="request"/> is <see langword="null" />.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotFoundException">The specified path does not exist.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotAccessibleException"><See cref="JaldaLinCompanionFileSystemPathNotFoundException.HasUnderlyingIOException"/> and <see cref="JaldaLinCompanionFileSystemPathNotAccessibleException.InnerException"/> are set.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotAccessibleException">Any other exception condition.</exception>
        public Task<IReadOnlyMessageContext<FileSystemInfoExtractedNotificationMessage>> GetInfoAsync(IReadOnlyMessageContext<FileSystemExtractInfoRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            ThrowIfDisposed();

            var fileSystemPathContext = request.GetContext<FileSystemPathMessageContext>();
            var entryInfo = new FileSystemExtractedEntryInfo();

            try
            {
                if (Directory.Exists(fileSystemPathContext.Path))
                {
                    var dirInfo = new DirectoryInfo(fileSystemPathContext.Path);
                    entryInfo.IsDirectory = true;
                    entryInfo.Name = dirInfo.Name;
                    entryInfo.CreatedDate = dirInfo.CreationTime;
                    entryInfo.LastModifiedDate = dirInfo.LastWriteTime;
                    var dirInfoAttributes = dirInfo.Attributes;
                    entryInfo.Attributes = ((FileAttributes[])Enum.GetValues(typeof(FileAttributes))).Where(enumAttr => dirInfoAttributes.HasFlag(enumAttr)).ToArray();
                }
                else if (File.Exists(fileSystemPathContext.Path))
                {
                    var fileInfo = new FileInfo(fileSystemPathContext.Path);
                    entryInfo.IsDirectory = false;
                    entryInfo.Name = fileInfo.Name;
                    entryInfo.Size = fileInfo.Length;
                    entryInfo.CreatedDate = fileInfo.CreationTime;
                    entryInfo.LastModifiedDate = fileInfo.LastWriteTime;
                    var fileInfoAttributes = fileInfo.Attributes;
                    entryInfo.Attributes = ((FileAttributes[])Enum.GetValues(typeof(FileAttributes))).Where(enumAttr => fileInfoAttributes.HasFlag(enumAttr)).ToArray();
                }
                else
                {
                    throw new JaldaLinCompanionFileSystemPathNotFoundException($"No info can be found for file or folder located at '{fileSystemPathContext.Path}'");
                }
            }
            catch(Exception ex)
            {
                InvestigatePathProblem(ex, fileSystemPathContext.Path);
            }


            return Task.FromResult(request.CloneFor(new FileSystemInfoExtractedNotificationMessage() { EntryInfo = entryInfo }));
        }

        /// <summary>
        /// Asynchronously sets the information of a file or folder at a specific path.
        /// </summary>
        /// <param name="request">The message representing the operation request.</param>
        /// <returns>
        /// A task that represents the asynchronous operation. The task result contains the message context with the notification message for when the operation is complete.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="request"/> is <see langword="null" />.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotFoundException">The specified path does not exist.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotAccessibleException"><See cref="JaldaLinCompanionFileSystemPathNotFoundException.HasUnderlyingIOException"/> and <see cref="JaldaLinCompanionFileSystemPathNotAccessibleException.InnerException"/> are set.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotAccessibleException">Any other exception condition.</exception>
        public async Task<IReadOnlyMessageContext<FileSystemInfoSetNotificationMessage>> SetInfoAsync(IReadOnlyMessageContext<FileSystemSetInfoRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            Requires.NotNull(request.Message, nameof(request.Message));
            Requires.NotNull(request.Message.EntryInfo, nameof(request.Message.EntryInfo));
            ThrowIfDisposed();

            var fileSystemPathContext = request.GetContext<FileSystemPathMessageContext>();

            var infoToSet = request.Message.EntryInfo;
            string destinationPath = fileSystemPathContext.Path;

            try
            {
                if (Directory.Exists(fileSystemPathContext.Path))
                {
                    var dirInfo = new DirectoryInfo(fileSystemPathContext.Path);
                    if (infoToSet.Attributes != null)
                    {
                        FileAttributes combinedAttributes = infoToSet.Attributes.Aggregate(default(FileAttributes), (acc, current) => acc | current);
                        dirInfo.Attributes = combinedAttributes;
                    }

                    if (!string.IsNullOrEmpty(infoToSet.Name))
                    {
                        destinationPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(destinationPath!)!, infoToSet.Name);
                        dirInfo.MoveTo(destinationPath);
                    }
                }
                else if (File.Exists(fileSystemPathContext.Path))
                {
                    var fileInfo = new FileInfo(fileSystemPathContext.Path);
                    if (infoToSet.Attributes != null)
                    {
                        FileAttributes combinedAttributes = infoToSet.Attributes.Aggregate(default(FileAttributes), (acc, current) => acc | current);
                        fileInfo.Attributes = combinedAttributes;
                    }

                    if (!string.IsNullOrEmpty(infoToSet.Name))
                    {
                        destinationPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(destinationPath!)!, infoToSet.Name);
                        fileInfo.MoveTo(destinationPath);
                    }

                }
                else
                {
                    throw new JaldaLinCompanionFileSystemPathNotFoundException($"No info can be found for file or folder located at '{fileSystemPathContext.Path}'");
                }
            }
            catch (Exception ex)
            {
                InvestigatePathProblem(ex, fileSystemPathContext.Path);
            }

            // Set info will respond with a message containing the information of the entry
            var entryInfoMessage = await this.GetInfoAsync(request.CloneFor(new FileSystemExtractInfoRequestMessage(), new FileSystemPathMessageContext { Path = destinationPath }));
            var entryInfo = entryInfoMessage.Message.EntryInfo;

            return request.CloneFor(new FileSystemInfoSetNotificationMessage() { OriginalRequestEntryInfo = infoToSet, ResultingEntryInfo = entryInfo });
        }

        /// <summary>
        /// Asynchronously writes the provided information to the specified file.
        /// </summary>
        /// <param name="request">The message representing the operation request.</param>
        /// <returns>
        /// A task that represents the asynchronous operation. The task result contains the message context with the notification message for when the operation is complete.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="request"/> is <see langword="null" />.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotFoundException">The specified path does not exist.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotAccessibleException"><See cref="JaldaLinCompanionFileSystemPathNotFoundException.HasUnderlyingIOException"/> and <see cref="JaldaLinCompanionFileSystemPathNotAccessibleException.InnerException"/> are set.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotAccessibleException">Any other exception condition.</exception>
        public async Task<IReadOnlyMessageContext<FileSystemFileContentsWrittenNotificationMessage>> SetFileContentsAsync(IReadOnlyMessageContext<FileSystemWriteFileContentsRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            ThrowIfDisposed();

            var fileSystemLockTokenIdentityContext = request.GetContext<FileSystemLockTokenIdentityMessageContext>();

            var fileLock = GetFileLockToken(fileSystemLockTokenIdentityContext.FileLockTokenId);
            try
            {
                var fileStream = await fileLock.FileStreamReservationLockToken.GetResourceAsync();

                if (request.Message.Position.HasValue)
                {
                    fileStream.Position = request.Message.Position.Value;
                }

                long originalPosition = fileStream.Position;

                var dataBuffer = Convert.FromBase64String(request.Message.Base64EncodedContents);
                fileStream.Write(dataBuffer, 0, dataBuffer.Length);

                fileStream.SetLength(originalPosition + dataBuffer.Length);
            }
            catch (Exception ex)
            {
                InvestigatePathProblem(ex, fileLock.FileStreamReservationLockToken.FullFilePath);
            }

            return request.CloneFor(new FileSystemFileContentsWrittenNotificationMessage());
        }



        public async Task<IReadOnlyMessageContext<FileSystemFileHashNotificationMessage>> FileHashAsync(IReadOnlyMessageContext<FileSystemFileHashRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            ThrowIfDisposed();

            string fileHash = string.Empty;

            if (request.HasContext<FileSystemLockTokenIdentityMessageContext>())
            {
                var fileSystemLockTokenIdentityContext = request.GetContext<FileSystemLockTokenIdentityMessageContext>();

                var fileLockToken = GetFileLockToken(fileSystemLockTokenIdentityContext.FileLockTokenId);
                try
                {
                    var fileStream = await fileLockToken.FileStreamReservationLockToken.GetResourceAsync();
                    fileStream.Position = 0;
                    fileHash = FileSystemUtilities.SHA512(fileStream);
                }
                catch (Exception ex)
                {
                    InvestigatePathProblem(ex, fileLockToken.FileStreamReservationLockToken.FullFilePath);
                }
            }
            else
            {
                var fileSystemPathContext = request.GetContext<FileSystemPathMessageContext>();

                var filePath = fileSystemPathContext.Path;
                try
                {
                    fileHash = FileSystemUtilities.SHA512(filePath);
                }
                catch (Exception ex)
                {
                    InvestigatePathProblem(ex, filePath);
                }
            }



            return request.CloneFor(new FileSystemFileHashNotificationMessage() { FileHash = fileHash });
        }


        public Task<FileStreamReservationLockToken> GetFileStreamLockAsync(string fileLockTokenId)
        {
            ThrowIfDisposed();
            var fileLockToken = GetFileLockToken(fileLockTokenId);
            return Task.FromResult(fileLockToken.FileStreamReservationLockToken);
        }

        /// <summary>
        /// Asynchronously copies the contents of a file at a specific path to another file.
        /// </summary>
        /// <param name="request">The message representing the operation request.</param>
        /// <returns>
        /// A task that represents the asynchronous operation. The task result contains the message context with the notification message for when the operation is complete.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="request"/> is <see langword="null" />.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotFoundException">The specified source file path does not exist.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotAccessibleException"><see cref="JaldaLinCompanionFileSystemPathNotFoundException.HasUnderlyingIOException"/> and <see cref="JaldaLinCompanionFileSystemPathNotAccessibleException.InnerException"/> are set.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotAccessibleException">Any other exception condition.</exception>
        public async Task<IReadOnlyMessageContext<FileSystemFileCopiedNotificationMessage>> FileCopyAsync(IReadOnlyMessageContext<FileSystemCopyFileRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            ThrowIfDisposed();

            var sourceFileLockToken = GetFileLockToken(request.GetContext<FileSystemLockTokenIdentityMessageContext>().FileLockTokenId);
            var destinationFileLockToken = GetFileLockToken(request.Message.DestinationFileLockId);

            try
            {
                var sourceFileStream = await sourceFileLockToken.FileStreamReservationLockToken.GetResourceAsync();
                var destinationFileStream = await destinationFileLockToken.FileStreamReservationLockToken.GetResourceAsync();
                destinationFileStream.SetLength(sourceFileStream.Length);
                sourceFileStream.Position = 0;
                destinationFileStream.Position = 0;
                await sourceFileStream.CopyToAsync(destinationFileStream, 81920, _disposalCancellationTokenSource.Token);
            }
            catch(Exception ex)
            {
                InvestigatePathProblem(ex, destinationFileLockToken.FileStreamReservationLockToken.FullFilePath);
            }

            return request.CloneFor(new FileSystemFileCopiedNotificationMessage());
        }

        /// <summary>
        /// Asynchronously compresses a folder at a specified path to another file.
        /// </summary>
        /// <param name="request">The message representing the operation request.</param>
        /// <returns>
        /// A task that represents the asynchronous operation. The task result contains the message context with the notification message for when the operation is complete.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="request"/> is <see langword="null" />.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotFoundException">The specified source file path does not exist.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotAccessibleException"><see cref="JaldaLinCompanionFileSystemPathNotFoundException.HasUnderlyingIOException"/> and <see cref="JaldaLinCompanionFileSystemPathNotAccessibleException.InnerException"/> are set.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotAccessibleException">Any other exception condition.</exception>
        public async Task<IReadOnlyMessageContext<FileSystemFolderCompressedNotificationMessage>> CompressFolderAsync(IReadOnlyMessageContext<FileSystemCompressFolderRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            ThrowIfDisposed();

            string sourceFolderPath = Path.GetFullPath(request.GetContext<FileSystemPathMessageContext>().Path);
            var destinationFileLockToken = GetFileLockToken(request.Message.DestinationFileLockId);

            try
            {
                var destinationFileStream = await destinationFileLockToken.FileStreamReservationLockToken.GetResourceAsync();
                destinationFileStream.Position = 0;
                destinationFileStream.SetLength(0);

                DirectoryInfo rootDirectory = new DirectoryInfo(sourceFolderPath);
                int sourceFolderPathLength = rootDirectory.FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Length + 1;
                Queue<DirectoryInfo> directoriesLeftToCompress = new Queue<DirectoryInfo>();
                directoriesLeftToCompress.Enqueue(rootDirectory);

                using (var archive = new ZipArchive(destinationFileStream, ZipArchiveMode.Create, true))
                {
                    while (directoriesLeftToCompress.Count > 0)
                    {
                        DirectoryInfo currentDirectory = directoriesLeftToCompress.Dequeue();

                        foreach (FileInfo file in currentDirectory.GetFiles())
                        {
                            if (!file.Attributes.HasFlag(FileAttributes.Hidden) && !file.Attributes.HasFlag(FileAttributes.System))
                            {
                                string fileFullName = file.FullName;
                                string entryName = fileFullName.Substring(sourceFolderPathLength).Replace(Path.DirectorySeparatorChar, '/');
                                archive.CreateEntryFromFile(fileFullName, entryName);

                            }
                        }
                        if (!request.Message.DoNotIncludeSubdirectories)
                        {
                            foreach (DirectoryInfo subdirectory in currentDirectory.GetDirectories())
                            {
                                if (!subdirectory.Attributes.HasFlag(FileAttributes.Hidden))
                                {
                                    directoriesLeftToCompress.Enqueue(subdirectory);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InvestigatePathProblem(ex, sourceFolderPath!);
            }

            return request.CloneFor(new FileSystemFolderCompressedNotificationMessage());
        }

        /// <summary>
        /// Asynchronously uncompresses a file at a specified path to another folder.
        /// </summary>
        /// <param name="request">The message representing the operation request.</param>
        /// <returns>
        /// A task that represents the asynchronous operation. The task result contains the message context with the notification message for when the operation is complete.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="request"/> is <see langword="null" />.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotFoundException">The specified source file path does not exist.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotAccessibleException"><see cref="JaldaLinCompanionFileSystemPathNotFoundException.HasUnderlyingIOException"/> and <see cref="JaldaLinCompanionFileSystemPathNotAccessibleException.InnerException"/> are set.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotAccessibleException">Any other exception condition.</exception>
        public async Task<IReadOnlyMessageContext<FileSystemFileUncompressedNotificationMessage>> UncompressToFolderAsync(IReadOnlyMessageContext<FileSystemUncompressFileRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            ThrowIfDisposed();

            var sourceFileLockToken = GetFileLockToken(request.GetContext<FileSystemLockTokenIdentityMessageContext>().FileLockTokenId);
            var destinationFolderPath = Path.GetFullPath(request.Message.DestinationFolderPath);

            try
            {
                FileSystemUtilities.CreateFolder(destinationFolderPath);

                var sourceFileStream = await sourceFileLockToken.FileStreamReservationLockToken.GetResourceAsync();
                sourceFileStream.Position = 0;

                string destinationFolderPrefix = destinationFolderPath.EndsWith(Path.DirectorySeparatorChar.ToString()) || destinationFolderPath.EndsWith(Path.AltDirectorySeparatorChar.ToString())
                    ? destinationFolderPath
                    : destinationFolderPath + Path.DirectorySeparatorChar;

                using (var archive = new ZipArchive(sourceFileStream, ZipArchiveMode.Read, true))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        using (Stream entryStream = entry.Open())
                        {
                            string destinationEntryPath = Path.GetFullPath(System.IO.Path.Combine(destinationFolderPath, entry.FullName));
                            if (!destinationEntryPath.StartsWith(destinationFolderPrefix, StringComparison.Ordinal))
                            {
                                throw new IOException($"The archive entry '{entry.FullName}' resolves to a location outside of the destination folder '{destinationFolderPath}'.");
                            }

                            if (string.IsNullOrEmpty(entry.Name))
                            {
                                FileSystemUtilities.CreateFolder(destinationEntryPath);
                                continue;
                            }

                            FileSystemUtilities.CreateFolderFromFileName(destinationEntryPath);
                            using (var destinationEntryStream = new FileStream(destinationEntryPath, FileMode.CreateNew, FileAccess.Write, FileShare.None))
                            {
                                entryStream.CopyTo(destinationEntryStream);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InvestigatePathProblem(ex, sourceFileLockToken.FileStreamReservationLockToken.FullFilePath);
            }

            return request.CloneFor(new FileSystemFileUncompressedNotificationMessage());
        }

        #endregion

        #region IDisposable Members
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// A helper method to acquire a file lock and register the lock token's life-cycle in this service.
        /// </summary>
        /// <param name="fileLockConfiguration">The client file lock configuration for the acquire file lock operation.</param>
        /// <param name="lockId">The lock identifier.</param>
        /// <param name="lockToken">The file stream lock token in question.</param>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotFoundException">The specified path does not exist.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemLockTokenInvalidException">The new lock id is already in use for another lock.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotAccessibleException">The path is already in use by another lock.</exception>
        private async Task AcquireAndRegisterFileLockAsync(FileSystemFileLockConfiguration fileLockConfiguration, string lockId, FileStreamReservationLockToken lockToken)
        {
            // We need to do this outside the lock as resources might need to interact with the file system service
            string filePath = lockToken.FullFilePath;

            lock (_lockTokensSync)
            {
                ThrowIfDisposed();

                string normalizedFilePath = filePath.ToUpperInvariant();

                if (_lockTokens.Values
                    .Select(lockTokenInfo => lockTokenInfo.FileStreamReservationLockToken.FullFilePath.ToUpperInvariant())
                    .Contains(normalizedFilePath))
                {
                    throw new JaldaLinCompanionFileSystemPathNotAccessibleException("The path is already in use by another lock.");
                }

                if (_lockTokens.ContainsKey(lockId))
                {
                    throw new JaldaLinCompanionFileSystemLockTokenInvalidException("A lock token with the same identifier already exists.");
                }

                _lockTokens.Add(lockId, new FileLockTokenInfo(lockToken, fileLockConfiguration));
            }

            // we need to lock this outside the lock on _lockTokensSync as otherwise this can cause
            // deadlocks if we will ever block waiting on multiple file locks by calling into this
            // file system service
            try
            {
                using (var timeoutTokenSource = new CancellationTokenSource(this._configuration.Value.FileLockTimeoutSeconds * 1000))
                using (var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(_disposalCancellationTokenSource.Token, timeoutTokenSource.Token))
                {
                    await lockToken.AcquireLockAsync(linkedTokenSource.Token);
                }
            }
            catch(Exception ex)
            {
                lock(_lockTokensSync)
                {
                    _lockTokens.Remove(lockId);
                }

                InvestigatePathProblem(ex, filePath);
            }            
        }

        /// <summary>
        /// Throw if this service instance has been disposed.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">This service instance has been disposed.</exception>
        private void ThrowIfDisposed()
        {
            if (this._isDisposed)
            {
                throw new ObjectDisposedException(nameof(ClientFileSystemService));
            }
        }

        /// <summary>
        /// Retrieves the file lock info for a file lock.
        /// </summary>
        /// <param name="fileLockTokenId">The lock identifier.</param>
        /// <returns>
        /// The file lock token info.
        /// </returns>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemLockTokenInvalidException">The lock token id is invalid.</exception>
        private FileLockTokenInfo GetFileLockToken(string fileLockTokenId)
        {
            lock (_lockTokensSync)
            {
                ThrowIfDisposed();
                if (!_lockTokens.TryGetValue(fileLockTokenId, out FileLockTokenInfo fileLock))
                {
                    // we purposely do not provide the file path as an argument because this would only be the case in
                    // response to a message dealing with a token that is trying to manipulate the lock token - no
                    // relevant responses where a path would be provided accompany these messages
                    throw new JaldaLinCompanionFileSystemLockTokenInvalidException();
                }

                return fileLock;
            }
        }

        /// <summary>
        /// Analyzes an exception and investigates why a specific file system path is causing issues.
        /// </summary>
        /// <param name="ex">The exception the failed file system access made originally.</param>
        /// <param name="path">The path that has caused an exception.</param>
        /// <remarks>
        /// This method will propagate one or more exceptions based on analyzing the exception at hand.
        /// </remarks>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotFoundException">The specified path does not exist; <see cref="JaldaLinCompanionFileSystemPathNotFoundException.HasUnderlyingIOException"/> and <see cref="JaldaLinCompanionFileSystemPathNotAccessibleException.InnerException"/> are set.</exception>
        /// <exception cref="JaldaLin.Companion.Exceptions.FileSystem.JaldaLinCompanionFileSystemPathNotAccessibleException"><see cref="JaldaLinCompanionFileSystemPathNotFoundException.HasUnderlyingIOException"/> and <see cref="JaldaLinCompanionFileSystemPathNotAccessibleException.InnerException"/> are set.</exception>
        private void InvestigatePathProblem([DisallowNull] Exception ex, string path)
        {
            switch (ex)
            {
                case FileNotFoundException _:
                case DirectoryNotFoundException _:
                    throw new JaldaLinCompanionFileSystemPathNotFoundException($"Path '{path}' does not exist.", ex);

                case SecurityException _:
                case UnauthorizedAccessException _: // this exception is thrown e.g. when trying to access SpecialDirectories.MyDocuments etc., that are inaccessible, on Windows
                    throw new JaldaLinCompanionFileSystemPathNotAccessibleException($"Access to the path '{path}' is not authorized.", ex);

                case PathTooLongException _:
                    throw new JaldaLinCompanionFileSystemPathNotAccessibleException($"The path '{path}' is too long.", ex);

                case IOException _: // this will be thrown if the file is not accessible
                    throw new JaldaLinCompanionFileSystemPathNotAccessibleException($"Path '{path}' is not accessible at this moment.", ex);

                default:
                    ExceptionDispatchInfo.Capture(ex).Throw();
                    break;
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !this._isDisposed)
            {
                // cancel any pending file system operations so they won't interfere with the dispose cycle
                _disposalCancellationTokenSource.Cancel();
                lock (this._lockTokensSync)
                {
                    this._isDisposed = true;
                    foreach (FileLockTokenInfo fileLockToken in this._lockTokens.Values)
                    {
                        fileLockToken.Dispose();
                    }

                    _disposalCancellationTokenSource.Dispose();
                }
            }
        }

        private sealed class FileLockTokenInfo : IDisposable
        {
            #region Constructors
            /// <summary>
            /// Initializes a new instance of the <see cref="FileLockTokenInfo"/> class.
            /// </summary>
            /// <param name="fileStreamReservationLockToken">The file stream lock object.</param>
            public FileLockTokenInfo(FileStreamReservationLockToken fileStreamReservationLockToken, FileSystemFileLockConfiguration configuration)
            {
                this.FileStreamReservationLockToken = fileStreamReservationLockToken;
                this.Configuration = configuration;
            }
            #endregion

            public FileStreamReservationLockToken FileStreamReservationLockToken { get; }

            public FileSystemFileLockConfiguration Configuration { get; }

            #region IDisposable Members
            /// <summary>
            /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
            /// </summary>
            public void Dispose()
            {
                FileStreamReservationLockToken?.Dispose();
            }
            #endregion
        }

        #endregion
    }
}
