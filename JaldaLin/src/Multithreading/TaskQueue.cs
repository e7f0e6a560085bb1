using System;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin.Multithreading
{
	/// <summary>
	/// Represents a linearized task queue for state changes or for thread synchronization purposes
	/// </summary>
	public class TaskQueue : IDisposable
	{
		private readonly object _stateChangeTaskLockSync;
		private readonly CancellationTokenSource _disposeCancellationTokenSource;
		private Task _stateChangeTask;
		private volatile bool _isDisposed;
		
		/// <summary>
		/// Creates a new task queue
		/// </summary>
		public TaskQueue()
		{
			_stateChangeTaskLockSync = new object();
			// Starts completed, so the first queued item runs immediately.
			_stateChangeTask = Task.CompletedTask;
			_disposeCancellationTokenSource = new CancellationTokenSource();
		}

		/// <summary>
		/// Gets whether the queue was disposed
		/// </summary>
		public bool IsDisposed
		{
			get { return _isDisposed; }
		}

		/// <inheritdoc />
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		
		/// <summary>
		/// Queues a state change, which will run in series with the last one
		/// </summary>
		/// <remarks>If a consumer receives the Task handle, it's their responsibility to verify its result</remarks>
		/// <param name="nextStateChangeTask">The state change to perform</param>
		/// <returns>The task corresponding to this state change</returns>
		public Task QueueTask(Action nextStateChangeTask)
		{
			// The wrappers make exceptions from synchronous delegates surface in the returned task
			// instead of at the call site.
			return QueueTask(() =>
			{
				nextStateChangeTask();
				return Task.CompletedTask;
			});
		}

		/// <summary>
		/// Queues a state change, which will run in series with the last one
		/// </summary>
		/// <remarks>If a consumer receives the Task handle, it's their responsibility to verify its result</remarks>
		/// <param name="nextStateChangeTask">The state change to perform, which will be called after the last one has completed</param>
		/// <returns>The task corresponding to this state change</returns>
		public Task<T> QueueTask<T>(Func<T> nextStateChangeTask)
		{
			return QueueTask(() =>
			{
				var result = nextStateChangeTask();
				return Task.FromResult(result);
			});
		}

		/// <summary>
		/// Queues a state change, which will run in series with the last one
		/// </summary>
		/// <remarks>If a consumer receives the Task handle, it's their responsibility to verify its result</remarks>
		/// <param name="nextStateChangeTask">The asynchronous state change to perform, which will be called after the last one has completed</param>
		/// <returns>The task corresponding to this state change</returns>
		public Task QueueTask(Func<Task> nextStateChangeTask)
		{
			return QueueTask(async () =>
			{
				await nextStateChangeTask();
				return true;
			});
		}

		/// <summary>
		/// Queues a state change, which will run in series with the last one
		/// </summary>
		/// <remarks>If a consumer receives the Task handle, it's their responsibility to verify its result</remarks>
		/// <param name="nextStateChangeFunc">The asynchronous state change to perform, which will be called after the last one has completed</param>
		/// <returns>The task corresponding to this state change</returns>
		public Task<T> QueueTask<T>(Func<Task<T>> nextStateChangeFunc)
		{
			Task lastTask;
			lock (_stateChangeTaskLockSync)
			{
				if (_isDisposed)
					throw new ObjectDisposedException(GetType().FullName);
				
				// Reading and replacing the tail under the lock chains each item to exactly its
				// predecessor, so items run in call order.
				lastTask = _stateChangeTask;
				var disposeToken = _disposeCancellationTokenSource.Token;
				var nextTask = Task.Run(async () =>
				{
					// WhenAny waits for the predecessor without rethrowing its fault or
					// cancellation, so one failing item does not stop the ones after it.
					await Task.WhenAny(lastTask).ConfigureAwait(false);
					// After disposal, items that have not started yet are cancelled; the item
					// already executing runs to completion.
					disposeToken.ThrowIfCancellationRequested();
					return await nextStateChangeFunc();
				}, _disposeCancellationTokenSource.Token);
				_stateChangeTask = nextTask;
				return nextTask;
			}
		}

		/// <summary>
		/// Performs the actual disposal
		/// </summary>
		/// <param name="disposing">Whether this is an explicit disposal</param>
		protected virtual void Dispose(bool disposing)
		{
			// Takes the same lock as QueueTask, so nothing can be queued once the flag is set.
			if (disposing)
			{
				// Only the first disposal request will cause execution to take place here
				lock (_stateChangeTaskLockSync)
				{
					if (!_isDisposed)
					{
						_isDisposed = true;
						// Let's not cancel the current one yet (if it's executing), but the following one
						_disposeCancellationTokenSource.Cancel();
						_disposeCancellationTokenSource.Dispose();
					}
				}
			}
		}
	}
}
