using System;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin.Multithreading {
    /// <summary>
    /// Many readers or one writer at a time; every acquire passes through the writer semaphore
    /// first, so a waiting writer blocks new readers.
    /// </summary>
    public class AsyncReaderWriterLockSlim : IDisposable {
        private readonly SemaphoreSlim _writerSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Held by the writer, or by the reader group as a whole from the first reader until the
        /// last one leaves.
        /// </summary>
        private readonly SemaphoreSlim _readersPresentSemaphore = new SemaphoreSlim(1, 1);

        private volatile int _unsafeReadersCount = 0;
        private volatile int _unsafeWritersCount = 0;
        private volatile bool _isDisposed = false;

        public int ActiveWriterCount => _unsafeWritersCount;

        public int ActiveReaderCount => _unsafeReadersCount;

        public async Task<IDisposable> AcquireWriterLockAsync(CancellationToken cancellationToken) {
            // Wait for all current writer operations to finish
            // and prevent any new writers from being acquired
            await _writerSemaphore.WaitAsync(cancellationToken).ConfigureAwait(false);

            // Cancellation at this step must give the writer semaphore back, or every later
            // acquire would wait forever.
            try {
                // Wait for all current readers to finish
                // and prevent any new readers from being acquired
                await _readersPresentSemaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            }
            catch {
                // If acquiring a reader lock fails, release the writer lock
                _writerSemaphore.Release();
                throw;
            }

            // Register a callback which runs when the lock is released
            var result = new CallOnDispose(() => {
                // Exactly one writer may be counted, so the count must drop back to zero here.
                if (Interlocked.Decrement(ref _unsafeWritersCount) != 0) {
                    throw new InvalidOperationException("The async reader writer is not working correctly");
                }

                // Release all locks
                _readersPresentSemaphore.Release();
                _writerSemaphore.Release();
            });

            // If writer lock has been acquired previously, throw (prevent acquiring or releasing more than once)
            if (Interlocked.Increment(ref _unsafeWritersCount) != 1) {
                result.Dispose();
                throw new InvalidOperationException("The async reader writer is not working correctly");
            }

            return result;
        }

        public async Task<IDisposable> AcquireReaderLockAsync(CancellationToken cancellationToken) {
            // Wait for all current writer operations to finish
            // and prevent any new writers from being acquired
            await _writerSemaphore.WaitAsync(cancellationToken).ConfigureAwait(false);

            try {
                // Increase the readers count and see if we are acquiring the first lock
                var isFirstReader = Interlocked.Increment(ref _unsafeReadersCount) == 1;

                if (isFirstReader) {
                    // Now wait for any remaining writer operations to finish
                    // If any threads were waiting to acquire writer lock, those will run now
                    try {
                        // The writer semaphore is still held during this wait, so no other reader
                        // or writer can get in until it ends.
                        await _readersPresentSemaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
                    }
                    catch {
                        // Decrease the reader count if we failed to acquire the lock
                        Interlocked.Decrement(ref _unsafeReadersCount);
                        throw;
                    }
                }

                // Register a callback which is called on lock dispose
                return new CallOnDispose(() => {
                    // The last reader to leave releases the group's hold, letting a waiting writer
                    // continue.
                    if (Interlocked.Decrement(ref _unsafeReadersCount) == 0) {
                        // Release the lock only if all reader locks have been released
                        _readersPresentSemaphore.Release();
                    }
                });
            }
            finally {
                // Always released, so a reader holds only the readers semaphore (through the
                // group), never the writer semaphore.
                _writerSemaphore.Release();
            }
        }

        public async Task<IDisposable> AcquireReaderLockAsync(int maxMillisecondsDelay) {
            // Prepare the cancellation token source
            using (var cancellationTokenSource = new CancellationTokenSource(maxMillisecondsDelay)) {
                // Wait for the reader lock with max wait time cancellation token
                return await AcquireReaderLockAsync(cancellationTokenSource.Token).ConfigureAwait(false);
            }
        }

        public async Task<IDisposable> AcquireReaderLockAsync(TimeSpan maxWaitTime) {
            // Prepare the cancellation token source
            using (var cancellationTokenSource = new CancellationTokenSource(maxWaitTime)) {
                // Wait for the lock with max wait time cancellation token
                return await AcquireReaderLockAsync(cancellationTokenSource.Token).ConfigureAwait(false);
            }
        }

        public async Task<IDisposable> AcquireWriterLockAsync(TimeSpan maxWaitTime) {
            // Prepare the cancellation token source
            using (var cancellationTokenSource = new CancellationTokenSource(maxWaitTime)) {
                // Wait for the lock with max wait time cancellation token
                return await AcquireWriterLockAsync(cancellationTokenSource.Token).ConfigureAwait(false);
            }
        }

        public async Task<IDisposable> AcquireWriterLockAsync(int maxMillisecondsDelay) {
            // Prepare the cancellation token source
            using (var cancellationTokenSource = new CancellationTokenSource(maxMillisecondsDelay)) {
                // Wait for the lock with max wait time cancellation token
                return await AcquireWriterLockAsync(cancellationTokenSource.Token).ConfigureAwait(false);
            }
        }

        public void Dispose() {
            if (_isDisposed) {
                return;
            }

            // Set before disposing so repeated calls return early; the check and set are not
            // atomic between threads.
            _isDisposed = true;

            // Call the dispose method
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Handles still held by outstanding locks are not released here.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                // Dispose managed resources
                _writerSemaphore.Dispose();
                _readersPresentSemaphore.Dispose();
            }
        }

        /// <summary>
        /// Runs its action once; the flag is set after the call, so an action that throws can run
        /// again on the next Dispose.
        /// </summary>
        private sealed class CallOnDispose : IDisposable {
            private volatile bool _isDisposed = false;
            private readonly Action _disposeCall;

            public CallOnDispose(Action disposeCall) {
                _disposeCall = disposeCall;
            }

            public void Dispose() {
                if (_isDisposed) {
                    return;
                }

                _disposeCall();
                _isDisposed = true;
            }
        }
    }
}
