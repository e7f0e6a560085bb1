using System.Threading;
using System.Threading.Tasks;
using JaldaLin.Validations;

namespace JaldaLin.Extensions
{
    /// <summary>
    /// Extension methods related to Task class
    /// </summary>
    public static class TaskExtensions
    {
        /// <summary>
        /// Lets the caller stop waiting when the token fires; the task itself keeps running and is
        /// not cancelled.
        /// </summary>
        public static async Task WaitWithCancellationToken(this Task existingTask, CancellationToken cancellationToken)
        {
            Requires.NotNull(existingTask, nameof(existingTask));

            // Disposing the registration is meant to release the token hookup whichever branch
            // ends the wait.
            using (var cancellationTokenTask = cancellationToken.ToTask())
            {
                // wait for the existing task to complete or for cancellation to be requested
                // it's possible that the operation we were executing is taking us to respect the
                // cancellation token, but is getting stuck elsewhere.
                await Task.WhenAny(existingTask, cancellationTokenTask.Task);

                // Cancellation is checked before the result, so a cancelled token wins even if the
                // task finished at the same moment.
                if (cancellationTokenTask.Task.IsCompleted)
                {
                    // throw the cancelled exception (it might or might not be the same one as the original task threw, which is why we're doing an additional await here)
                    await cancellationTokenTask.Task;
                }

                // ensure that any unhandled exception that was generated during the original task is thrown, otherwise it is lost
                await existingTask;
            }
        }

        /// <summary>
        /// Same steps as the non-generic overload, but the task's result is passed on.
        /// </summary>
        public static async Task<TResult> WaitWithCancellationToken<TResult>(this Task<TResult> existingTask, CancellationToken cancellationToken)
        {
            Requires.NotNull(existingTask, nameof(existingTask));

            using (var cancellationTokenTask = cancellationToken.ToTask())
            {
                // wait for the existing task to complete or for cancellation to be requested
                await Task.WhenAny(existingTask, cancellationTokenTask.Task);

                if (cancellationTokenTask.Task.IsCompleted)
                {
                    // throw the cancelled exception (it might or might not be the same one as the original task threw, which is why we're doing an additional await here)
                    await cancellationTokenTask.Task;
                }

                // ensure that any unhandled exception that was generated during the original task is thrown, otherwise it is lost
                return await existingTask;
            }
        }
    }
}
