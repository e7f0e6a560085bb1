using System;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin.Multithreading
{
    /// <summary>
    /// Provides a means to create tasks anchored to a specific synchronization context, namely the WPF and WinForms
    /// UI threading context.
    /// </summary>
    public class ContextAnchoredTaskFactory
    {
        private readonly TaskScheduler _originalTaskScheduler;

        /// <summary>
        /// Initializes a new instance of <see cref="ContextAnchoredTaskFactory"/>.
        /// </summary>
        /// <remarks>This can be used to consistently anchor off with a specific dedicated thread
        /// (such as a UI thread) then the TaskFactory object can be used to spawn tasks that are bound
        /// to whatever the initial task scheduler is.</remarks>
        public ContextAnchoredTaskFactory()
        {
            // The factory must be constructed on the thread it should anchor to. When a
            // SynchronizationContext exists and no custom scheduler is active (e.g. on a WPF or
            // WinForms UI thread), tasks are posted to that context. Otherwise the current
            // scheduler is kept, such as one set by an enclosing task. The null check also keeps
            // FromCurrentSynchronizationContext from throwing InvalidOperationException when there
            // is no context.
            _originalTaskScheduler = SynchronizationContext.Current != null && TaskScheduler.Current == TaskScheduler.Default
                                   ? TaskScheduler.FromCurrentSynchronizationContext()
                                   : TaskScheduler.Current ?? TaskScheduler.Default;
        }

        /// <summary>
        /// Spawn a task to run on the context anchor of this task-factory, and return
        /// an asynchronously handled task.
        /// </summary>
        /// <param name="callback">The callback to perform.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>An embedded layered task. Best to await this as an async method rather
        /// than call 'Void' to ensure deadlocks are avoided in single-threaded context synchronized journeys.</returns>
        public Task Run(Action callback, CancellationToken? cancellationToken = default(CancellationToken?))
        {
            // Unlike Task.Run, StartNew accepts the captured scheduler. A token cancelled before
            // the task starts leaves the task Canceled without running the callback. A null token
            // means no cancellation.
            return Task.Factory.StartNew(callback, cancellationToken ?? CancellationToken.None, TaskCreationOptions.None, _originalTaskScheduler);
        }

        /// <summary>
        /// Spawn a task to run on the context anchor of this task-factory, and return
        /// an asynchronously handled task.
        /// </summary>
        /// <param name="callback">The callback to perform.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <typeparam name="TResult">The type of return value from the result.</typeparam>
        /// <returns>An embedded layered task. Best to await this as an async method rather
        /// than calling 'Result' to ensure deadlocks are avoided in single-threaded context
        /// synchronized journeys.</returns>
        public Task<TResult> Run<TResult>(Func<TResult> callback, CancellationToken? cancellationToken = null)
        {
            return Task.Factory.StartNew(callback, cancellationToken ?? CancellationToken.None, TaskCreationOptions.None, _originalTaskScheduler);
        }

        /// <summary>
        /// Spawn a task to run on the context anchor of this task-factory, and return
        /// an asynchronously handled task.
        /// </summary>
        /// <param name="callback">The callback to perform.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>An embedded layered task. Best to await this as an async method rather
        /// than calling 'Result' or 'Task.Wait' to ensure deadlocks are avoided in single-threaded
        /// context synchronized journeys.</returns>
        public Task Run(Func<Task> callback, CancellationToken? cancellationToken = default(CancellationToken?))
        {
            // Unwrap makes the returned task complete when the callback's own task completes, not
            // when the callback merely returns it. Faults and cancellation of the inner task flow
            // through to the caller.
            return Task.Factory.StartNew(callback, cancellationToken ?? CancellationToken.None, TaskCreationOptions.None, _originalTaskScheduler).Unwrap();
        }

        /// <summary>
        /// Spawn a task to run on the context anchor of this task-factory, and return
        /// an asynchronously handled task.
        /// </summary>
        /// <param name="callback">The callback to perform.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <typeparam name="TResult">The type of return value from the result.</typeparam>
        /// <returns>An embedded layered task. Best to await this as an async method rather
        /// than calling 'Result to ensure deadlocks are avoided in single-threaded context
        /// synchronized journeys.</returns>
        public Task<TResult> Run<TResult>(Func<Task<TResult>> callback, CancellationToken? cancellationToken = null)
        {
            // Without Unwrap the result would be a Task<Task<TResult>> that completes as soon as
            // the inner task is returned.
            return Task.Factory.StartNew(callback, cancellationToken ?? CancellationToken.None, TaskCreationOptions.None, _originalTaskScheduler).Unwrap();
        }
    }
}
