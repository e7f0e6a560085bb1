using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Globalization;
using Microsoft.Extensions.Logging;

using JaldaLin.Validations;

namespace JaldaLin.Multithreading
{
    /// <summary>
    /// Implements a file lock on a file path that knows how to build the file and destroy the file.
    /// </summary>
    /// <remarks>This reservation lock makes a physical file on disk corresponding to the resource
    /// that represents the lock and lets the lock know how to produce the resource at the time of acquisition</remarks>
    /// <typeparam name="TResource">The resource type which is represented by the lock file.</typeparam>
    public class GenericResourceFileReservationLockToken<TResource> : ResourceReservationLockToken<TResource> where TResource : class
    {
        /// <summary>
        /// The name is derived from the target path by replacing its extension, so data\report.db
        /// is locked through data\report.lock. Targets that differ only by extension share one lock
        /// file.
        /// </summary>
        private readonly string _lockFileName;
        private Stream _lockerStream;
        private readonly Lazy<TResource> _factoryGeneratedResource;
        private readonly TimeSpan _tokenExpirationTimeSpan;

        internal const string LockFileNameExtension = "lock";

        /// <summary>
        /// Initialize a new instance of <see cref="GenericResourceFileReservationLockToken{TResource}"/>.
        /// </summary>
        /// <param name="fullFilePath">The full file path.</param>
        /// <param name="lockType">The lock type to holt he file as.</param>
        /// <param name="tokenExpirationTimeSpan">How long to wait before expiring the last lock on an exclusive lock's ownership.</param>
        /// <param name="resourceFactory">The factory to build the resource when requested.</param>
        /// <param name="lockOptions">Lock options.</param>
        /// <param name="optionalLog">An optional logger to report any lock acquisitions/state to.</param>
        /// <param name="owner">An optional owner's id of lock.</param>
        public GenericResourceFileReservationLockToken(string fullFilePath,
                                                       ResourceLockTokenType lockType,
                                                       TimeSpan tokenExpirationTimeSpan,
                                                       Func<TResource> resourceFactory,
                                                       ResourceLockOptions lockOptions,
                                                       ILogger optionalLog = null,
                                                       Guid? owner = null) : base(lockType, lockOptions, optionalLog, owner)
        {
            Requires.NotNull(resourceFactory, nameof(resourceFactory));
            Requires.NotNullOrWhiteSpace(fullFilePath, nameof(fullFilePath));
            // A target that already ends in ".lock" would make the lock file the target itself.
            Requires.Argument(Path.GetExtension(fullFilePath) != "." + LockFileNameExtension, nameof(fullFilePath), "Invalid file name '" + fullFilePath + "'");

            string directory = Path.GetDirectoryName(fullFilePath);
            // File.Open with OpenOrCreate does not create missing directories, so the lock file
            // depends on this directory existing.
            Requires.DirectoryExists(directory, "directory");

            _lockFileName = Path.Combine(directory,
                                         string.Format(CultureInfo.InvariantCulture,
                                                       "{0}.{1}",
                                                       Path.GetFileNameWithoutExtension(fullFilePath),
                                                       LockFileNameExtension));
            // The factory runs on first access to the resource, not at acquisition.
            // LazyThreadSafetyMode.None does no locking of its own. It caches an exception thrown
            // by the factory and rethrows it on every later access.
            _factoryGeneratedResource = new Lazy<TResource>(resourceFactory, LazyThreadSafetyMode.None);

            _tokenExpirationTimeSpan = tokenExpirationTimeSpan;
        }

        /// <inheritdoc/>
        protected override TResource GetResourceInternal()
        {
            return _factoryGeneratedResource.Value;
        }

        /// <inheritdoc/>
        protected override bool AttemptAcquireLock()
        {
            bool wasTokenAcquired = false;

            OptionalLog?.LogDebug("Attempting to acquire the file lock " + _lockFileName);

            try
            {
                // An exclusive lock opens with FileShare.None and fails while any other handle is
                // open. A shared lock opens with FileShare.Read, so shared holders coexist but
                // keep exclusive openers out. A failed open throws IOException and counts as not
                // acquired.
                _lockerStream = File.Open(_lockFileName,
                                          FileMode.OpenOrCreate, // create if not present on machine
                                          (LockType == ResourceLockTokenType.Exclusive ? FileAccess.ReadWrite : FileAccess.Read),
                                          (LockType == ResourceLockTokenType.Exclusive ? FileShare.None : FileShare.Read));

                if (LockType == ResourceLockTokenType.Exclusive)
                {
                    // attempt exclusive ownership of the file (only one person can build or gain access to an
                    // existing resource on the disk at any time).

                    if (_lockerStream.Length > 0)
                    {
                        // Read out the ownership of the file
                        Guid currentOwner = default(Guid);
                        // The final argument leaves _lockerStream open. Reading moves its position
                        // to the end, which TakeExclusiveOwnership resets.
                        using (var lockStreamReader = new StreamReader(_lockerStream, Encoding.UTF8, false, 128, true))
                        {
                            // Content that does not parse as a Guid leaves currentOwner at its
                            // default value instead of throwing.
                            Guid.TryParse(lockStreamReader.ReadToEnd(), out currentOwner);
                        }

                        // so it doesn't matter if we are the owner or not. If it is true
                        // then the file can be used, or if it is false, we'll check if the
                        // file has surpassed some expiration time (usually a long time), and if it has
                        // then we still acquire the lock, because the file acts as a soft-lock where if the
                        // program crashes without disposing the lock, a long-term lock on the file will
                        // indefinitely prevent access otherwise.
                        if (currentOwner == Owner || DateTime.UtcNow - File.GetLastWriteTimeUtc(_lockFileName) >= _tokenExpirationTimeSpan)
                        {
                            // Rewriting the owner id also updates the file's last write time,
                            // which restarts the expiry clock. For example, with a one-hour span,
                            // a file last written 90 minutes ago by another owner is taken over.
                            TakeExclusiveOwnership();
                            wasTokenAcquired = true;
                        }
                    }
                    else
                    {
                        // This should be the first to create the resource we are after,
                        TakeExclusiveOwnership();
                        // An empty file was either just created by OpenOrCreate or left without an
                        // owner id.
                        wasTokenAcquired = true;
                    }
                }
                else
                {
                    // the resource isn't exclusive, so everyone can use it, therefore the lock is a success
                    wasTokenAcquired = true;
                }
            }
            catch (IOException)
            {
                // This covers both a sharing violation on open and a failure while reading or
                // writing the owner id.
                wasTokenAcquired = false;
            }
            finally
            {
                // On failure the handle must be closed here. An exclusive handle kept after an
                // owner mismatch would hold FileShare.None and block every other opener.
                // Exceptions other than IOException still pass through this cleanup before
                // propagating.
                if (wasTokenAcquired)
                {
                    // This leaves the stream at its start after the owner id was read or written.
                    _lockerStream.Position = 0;
                }
                else
                {
                    // some exception occurred, nullify the lock stream to release any potential lock state
                    // on the file it did obtain underneath.
                    DestroyLockStream();
                }
            }

            OptionalLog?.LogDebug("File lock " + _lockFileName + " was " + (wasTokenAcquired ? string.Empty : "not") + " acquired at this time");

            return wasTokenAcquired;
        }

        /// <inheritdoc/>
        protected override void ReleaseLockInternal()
        {
            // The handle is closed before the delete, because a file still held open without
            // delete sharing cannot be deleted.
            DestroyLockStream();

            try
            {
                // While another shared holder still has the file open, the delete fails with
                // IOException and the file stays. Deleting a file that no longer exists does not
                // throw.
                File.Delete(_lockFileName);

                // notify the file no longer exists, any subsequent completions could cause a rebuild
                OptionalLog?.LogDebug("File lock '" + _lockFileName + "' was released");
            }
            catch (IOException)
            {
                // throw away, at least we tried to cleanup
            }
        }

        /// <inheritdoc/>
        protected override void OnLockEscalatedToPermanentState()
        {
        }

        /// <inheritdoc/>
        protected override void Dispose(bool managedDispose)
        {
            base.Dispose(managedDispose);
            if (managedDispose)
            {
                DestroyLockStream();
            }
        }

        private void TakeExclusiveOwnership()
        {
            _lockerStream.Position = 0;
            // The file is truncated first so that a shorter write leaves no bytes of a previous
            // owner id behind.
            _lockerStream.SetLength(0);
            // leaveOpen keeps _lockerStream usable after the writer is disposed.
            using (var streamWriter = new StreamWriter(_lockerStream, Encoding.UTF8, 128, true))
            {
                // The Guid is written in its string form, which Guid.TryParse reads back on the
                // next exclusive attempt.
                streamWriter.Write(Owner);
                streamWriter.Flush();
            }
        }

        private void DestroyLockStream()
        {
            // Repeated calls are harmless: a null stream is skipped and the field stays cleared.
            _lockerStream?.Dispose();
            _lockerStream = null;
        }
    }
}
