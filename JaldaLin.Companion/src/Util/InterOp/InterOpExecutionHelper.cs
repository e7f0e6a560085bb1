/*
 * Runs a delegate on a single-threaded apartment (STA) thread and returns its outcome as a task.
 * If the caller is already on an STA thread the delegate runs inline; otherwise a new STA thread
 * runs it while the caller blocks in Join, so the task is already finished when it is awaited.
 * Both overloads share ExecuteAction, which turns a return value, a cancellation or an exception
 * into the task's final state.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin.Companion.Util.InterOp
{
    internal static class InterOpExecutionHelper
    {
        /// <summary>
        /// Adapts a void action to the generic overload by returning a null object, so both get the
        /// same threading and error handling.
        /// </summary>
        public static async Task ExecuteAsync(Action action)
        {
            await ExecuteAsync(
                () =>
                {
                    action();
                    return default(object);
                }
            );
        }

        public static async Task<TResult> ExecuteAsync<TResult>(Func<TResult> action)
        {
            // RunContinuationsAsynchronously keeps code awaiting the task from running inline on
            // the STA thread inside SetResult.
            var taskCompletionSource = new TaskCompletionSource<TResult>(
                TaskCreationOptions.RunContinuationsAsynchronously
            );

            var apartmentState = Thread.CurrentThread.GetApartmentState();

            if (apartmentState != ApartmentState.STA)
            {
                var staThread = new Thread(delegate (object param)
                    {
                        ExecuteAction(action, taskCompletionSource);
                    }
                );

                staThread.SetApartmentState(ApartmentState.STA);
                staThread.Start();
                staThread.Join();
            }
            else
            {
                ExecuteAction(action, taskCompletionSource);
            }

            return await taskCompletionSource.Task;
        }

        static void ExecuteAction<TResult>(Func<TResult> action, TaskCompletionSource<TResult> taskCompletionSource)
        {
            try
            {
                var actionResult = action();

                taskCompletionSource.SetResult(
                    actionResult
                );
            }
            catch (Exception invocationException)
            {
                // An OperationCanceledException, or any subclass, marks the task canceled, so
                // awaiting it raises TaskCanceledException rather than the original exception; any
                // other exception is rethrown by the await with its own type.
                if (invocationException is OperationCanceledException)
                {
                    taskCompletionSource.SetCanceled();
                }
                else
                {
                    taskCompletionSource.SetException(invocationException);
                }
            }
        }
    }
}
