using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin.Extensions
{
    /// <summary>
    /// A wrapper for a task that can be signaled by a CancellationToken
    /// Callers can wait on the Task at any time to find out if cancellation is requested by the token
    /// </summary>
    /// .NET Core more recently provides a similar system type, but it has a slightly different behavior
    /// and I need this implementation to support .NET Framework
    public sealed class CancellationTokenTaskRegistration : System.IDisposable
    {
        /// <summary>
        /// The task never completes successfully. It only ends canceled, when the token fires or on
        /// Dispose, so awaiting it throws TaskCanceledException.
        /// </summary>
        private CancellationTokenRegistration? _tokenRegistration;
        private readonly TaskCompletionSource<bool> _taskCompletionSource;

        private int _disposeLock = 0;

        internal CancellationTokenTaskRegistration(CancellationToken cancellationToken)
        {
            // Asynchronous continuations keep awaiters from running inside the token callback or
            // the Dispose call.
            _taskCompletionSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

            // None can never be canceled, so the task then ends only on Dispose.
            if (cancellationToken != CancellationToken.None)
            {
                _tokenRegistration = cancellationToken.Register(() => 
                    {
                        DisposeTokenRegistration();
                    });

                //In case the token had already been triggered before we registered for cancellation
                if (cancellationToken.IsCancellationRequested)
                {
                    DisposeTokenRegistration();
                }
            }
        }

        public Task Task
        {
            get 
            { 
                return _taskCompletionSource.Task; 
            }
        }

        public void Dispose()
        {
            DisposeTokenRegistration();
        }

        private void DisposeTokenRegistration()
        {
            // The counter lets only the first caller run this body when the token callback and
            // Dispose race.
            if (Interlocked.Increment(ref _disposeLock) == 1)
            {
                _taskCompletionSource.TrySetCanceled();

                if (_tokenRegistration != null)
                {
                    _tokenRegistration.Value.Dispose();
                }

                _tokenRegistration = null;
            }
        }
    }
}
