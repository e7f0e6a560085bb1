using System;
using System.IO;
using Microsoft.Extensions.Logging;
using JaldaLin.Validations;

namespace JaldaLin.Multithreading
{
    /// <summary>
    /// Implements a reservation token that anchors off a file stream where the lock
    /// is based on whether the underlying file stream lock is open, held, or released.
    /// </summary>
    public class FileStreamReservationLockToken : ResourceReservationLockToken<FileStream>
    {
        /// <summary>
        /// Mode and access are set only by the path constructor; the stream constructor leaves them
        /// at their defaults.
        /// </summary>
        private readonly FileMode _fileMode;
        private readonly FileAccess _fileAccess;
        private FileStream _fileStream;
        private readonly string _fullFilePath;

        /// <summary>
        /// Returns the full file path to the target file contained within the file stream lock
        /// protection.
        /// </summary>
        public string FullFilePath => _fullFilePath;

        /// <summary>
        /// Initialize a new instance of <see cref="FileStreamReservationLockToken"/>.
        /// </summary>
        /// <remarks>The reservation lock token will forcefully "CLOSE" the underlying file stream when
        /// the lock-token gets released, so only use this constructor if you are confident the stream
        /// you're providing won't be utilized after using it for this constructor.
        ///
        /// You will be unable to safely access the underlying opened file stream until after the token's
        /// lock has been acquired.
        /// </remarks>
        /// <param name="fileStream">The file stream to use to house the filestream.</param>
        /// <param name="lockTokenType">The type of lock on the file ressource to sustain.</param>
        /// <param name="lockOptions">Lock options.</param>
        /// <param name="optionalLog">The optional log.</param>
        /// <param name="owner">The owner, if any.</param>
        public FileStreamReservationLockToken(FileStream fileStream,
                                              ResourceLockTokenType lockTokenType,
                                              ResourceLockOptions lockOptions,
                                              ILogger optionalLog = null,
                                              Guid? owner = null) : base(lockTokenType, lockOptions, optionalLog, owner)
        {
            Requires.NotNull(fileStream, nameof(fileStream));

            _fullFilePath = fileStream.Name;
            // With an already-open stream, the first acquisition succeeds immediately, because
            // AttemptAcquireLock reuses a non-null stream.
            _fileStream = fileStream;
        }

        /// <summary>
        /// Initialize a new instance of <see cref="FileStreamReservationLockToken"/>.
        /// </summary>
        /// <remarks>The filestream will be opened on the first acquisition
        /// of this reservation lock-token. Disposal will close the filestream and the lock.
        ///
        /// Note you will be unable to access the underlying opened file stream until after the token's
        /// lock has been acquired. Acquiring the lock creates a lock on the file.
        ///
        /// <paramref name="lockOptions"/> cannot have "persistent" mode activated, otherwise exception
        /// will be thrown. Persistence is only supported by the <see cref="GenericResourceFileReservationLockToken{TResource}"/>
        ///
        /// A <paramref name="fileAccess"/> including <see cref="FileAccess.Write"/> yields an exclusive lock,
        /// and the file is opened with <see cref="FileShare.None"/>; otherwise the lock is shared and the
        /// file is opened with <see cref="FileShare.Read"/>.
        /// </remarks>
        /// <param name="fullFilePath">The full file path name of the file to create.</param>
        /// <param name="fileMode">The mode under which the file is to be opened or created.</param>
        /// <param name="fileAccess">The mode under which the file stream is to be accessed.</param>
        /// <param name="lockOptions">Locking options.</param>
        /// <param name="optionalLog">An optional logger to report any lock acquisitions/state to.</param>
        /// <param name="owner">The owner's id of this lock, if any.</param>
        public FileStreamReservationLockToken(string fullFilePath,
                                              FileMode fileMode,
                                              FileAccess fileAccess,
                                              ResourceLockOptions lockOptions,
                                              ILogger optionalLog = null,
                                              Guid? owner = null) : base(fileAccess.HasFlag(FileAccess.Write) ? ResourceLockTokenType.Exclusive : ResourceLockTokenType.Shared, lockOptions, optionalLog, owner)

        {
            Requires.NotNullOrWhiteSpace(fullFilePath, nameof(fullFilePath));
            // A bare file name or a root path has no directory part and is rejected.
            Requires.NotNullOrWhiteSpace(Path.GetDirectoryName(fullFilePath), nameof(fullFilePath));
            // Persistence is rejected because escalation to a permanent state throws in this
            // class.
            Requires.Argument(!lockOptions.HasFlag(ResourceLockOptions.Persistent), nameof(lockOptions), "Persistent locks are not supported by file stream reservation locks");
            _fullFilePath = fullFilePath;
            _fileMode = fileMode;
            _fileAccess = fileAccess;
        }

        /// <inheritdoc/>
        protected override bool AttemptAcquireLock()
        {
            OptionalLog?.LogDebug("Attempting to obtain a file stream lock on '" + _fullFilePath + "'");
            bool wasLockObtained = false;
            // PathTooLongException, DirectoryNotFoundException and FileNotFoundException all
            // derive from IOException, so their handlers must stay ahead of the IOException
            // handler. Otherwise a bad path would be reported as a lock not obtained. Any other
            // IOException, typically a sharing violation, returns false. Exceptions not derived
            // from IOException, such as UnauthorizedAccessException, propagate.
            try
            {
                // An open stream is reused. Otherwise, opening the file is the lock itself: the
                // share mode decides whether other openers fail.
                _fileStream = _fileStream ?? File.Open(_fullFilePath,
                                                    _fileMode,
                                                    _fileAccess,
                                                    // if dealing with an exclusive lock type, we need absolute ownership
                                                    // therefore we'll lock the file with "FileShare.None" as the file stream's
                                                    // share mode, otherwise Shared ("FileShare.Read") is plenty satisfactory.
                                                   (LockType == ResourceLockTokenType.Exclusive ? FileShare.None : FileShare.Read));
                wasLockObtained = true;

                IsResourceCreated = true;
            }
            catch (PathTooLongException)
            {
                // the path is too long, bail, needs to be corrected some other way
                throw;
            }
            catch (DirectoryNotFoundException)
            {
                // Directory for the file was not found, bail, this
                // needs to be corrected by the caller...
                throw;
            }
            catch (FileNotFoundException)
            {
                // This arises for file modes that require an existing file, such as Open or
                // Truncate.
                throw;
            }
            catch (IOException)
            {
                // IO exceptions usually result in if the file cannot be locked
                // by the state of the file share lock... that's fine
            }

            OptionalLog?.LogDebug("The file stream lock for '" + _fullFilePath + "' " + (wasLockObtained ? "was" : "could not be") + " acquired at this time");
            return wasLockObtained;
        }

        /// <inheritdoc/>
        protected override void OnLockEscalatedToPermanentState()
        {
            // This matches the constructor's rejection of the Persistent option.
            throw new NotSupportedException("A file stream lock cannot escalate to a permanent state");
        }

        /// <inheritdoc/>
        protected override FileStream GetResourceInternal()
        {
            return _fileStream;
        }

        /// <inheritdoc/>
        protected override void ReleaseLockInternal()
        {
            if (_fileStream != null)
            {
                OptionalLog?.LogDebug("Releasing the file stream lock for '" + _fullFilePath + "'");
                // Closing the stream releases the operating-system share lock for other handles
                // and processes.
                _fileStream.Dispose();
                // The field is cleared so that a later acquisition on a token built from a path
                // opens the file again.
                _fileStream = null;
            }
        }

        /// <inheritdoc/>
        protected override void Dispose(bool managedDispose)
        {
            base.Dispose(managedDispose);
            if (managedDispose)
            {
                // The null-conditional covers a stream that a release has already closed and
                // cleared.
                _fileStream?.Dispose();
                _fileStream = null;
            }
        }
    }
}
