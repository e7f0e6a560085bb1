/*
 * Delivers each notification to every subscriber as the completion of a shared task.
 * NotifyAllSubscribers completes the current task source and puts a fresh one in its place,
 * keeping the completed task as the previous one. Each subscriber object gets its own
 * SubscriberState, created on its first WaitAsync call, which remembers the previous and current
 * tasks and which one it last watched. A subscriber that has not yet watched the previous
 * notification is handed it first, so one missed notification is replayed. Dispose cancels the
 * current task, ending pending waits.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using JaldaLin.Extensions;
using JaldaLin.Validations;

namespace JaldaLin.Multithreading
{
	/// <summary>
	/// Allows notifications to reach multiple subscribers asynchronously
	/// </summary>
	/// <typeparam name="TEventArgs">The event arguments</typeparam>
	[Obsolete("Use the way simpler mechanism provided by AsyncEventHandler in JaldaLin.Events")]
	public class TaskNotificationSink<TEventArgs> : IDisposable, ITaskNotificationSink<TEventArgs>
	{
		private class SubscriberState
		{
			private Task<TEventArgs> _previousCompletedNotificationTask;
			private Task<TEventArgs> _currentNotificationTask;
			private Task<TEventArgs> _subscriberWatchedTask;

			public SubscriberState(Task<TEventArgs> previousCompletedTask, Task<TEventArgs> currentTask)
			{
				// Only an already completed task may be passed as the previous one.
				Requires.ValidState((previousCompletedTask == null) || previousCompletedTask.IsCompleted, "Invalid prior completed task was passed to a multi task notification sink subscriber");
				_previousCompletedNotificationTask = previousCompletedTask;
				_currentNotificationTask = currentTask;
			}

			public void SetUpdatedNotificationTask(Task<TEventArgs> notificationTask)
			{
				Requires.NotNull(notificationTask, nameof(notificationTask));
				// This lock is shared with AcquireSubscriberTask, so the previous and current
				// tasks always change together.
				lock (this)
				{
					_previousCompletedNotificationTask = _currentNotificationTask;
					_currentNotificationTask = notificationTask;
				}
			}

			public async Task<TEventArgs> AcquireSubscriberTask(CancellationToken cancellationToken)
			{
				Task<TEventArgs> subscriberWatchTask;
				lock (this)
				{
					// The first call before any notification, or after the first notification for
					// a subscriber created earlier, just watches the current task.
					if (_previousCompletedNotificationTask == null)
					{
						_subscriberWatchedTask = _currentNotificationTask;
					}
					else
					{
						// If there is a previous completed task
						if (!ReferenceEquals(_subscriberWatchedTask, _currentNotificationTask))
						{
							// Having seen the previous notification, the subscriber moves on to
							// the current one. Calling again without a new notification keeps the
							// same current task.
							if (ReferenceEquals(_subscriberWatchedTask, _previousCompletedNotificationTask))
							{
								_subscriberWatchedTask = _currentNotificationTask;
							}
							else
							{
								// An unset or older watched task falls back to the previous one.
								// For example, a subscriber added after one notification first
								// gets that finished notification, then waits on the next.
								_subscriberWatchedTask = _previousCompletedNotificationTask;
							}
						}
					}
					subscriberWatchTask = _subscriberWatchedTask;
				}
				using (var cancellationTaskRegistration = cancellationToken.ToTask())
				{
					// The cancellation task is checked first, so cancellation wins when both tasks
					// have finished.
					await Task.WhenAny(subscriberWatchTask, cancellationTaskRegistration.Task).ConfigureAwait(false);
					if (cancellationTaskRegistration.Task.IsCompleted)
					{
						// Reuse the cancelled task if required
						await cancellationTaskRegistration.Task;
					}
					return await subscriberWatchTask;
				}
			}
		}

		private TaskCompletionSource<TEventArgs> _currentNotificationTaskSource;
		private Task<TEventArgs> _previousCompletedNotificationTask;
		private bool _isDisposed;
		private readonly WeakReferenceTable<object, SubscriberState> _subscribers = new WeakReferenceTable<object, SubscriberState>();
		private readonly object _currentNotificationTaskSyncLock = new object();

		/// <summary>
		/// Creates a new task notification sink
		/// </summary>
		public TaskNotificationSink()
		{
			_currentNotificationTaskSource = new TaskCompletionSource<TEventArgs>(TaskCreationOptions.RunContinuationsAsynchronously);
		}

		Task ITaskNotificationSink.WaitAsync(object subscriber, CancellationToken cancellationToken)
		{
			return WaitAsync(subscriber, cancellationToken);
		}

		/// <inheritdoc />
		public Task<TEventArgs> WaitAsync(object subscriber, CancellationToken cancellationToken)
		{
			SubscriberState subscriberState;
			// The lookup runs without the lock. Adding is done under the notification lock so the
			// new state captures a previous and current pair that NotifyAllSubscribers is not
			// swapping at that moment.
			if (!_subscribers.TryGetValue(subscriber, out subscriberState))
			{
				lock (_currentNotificationTaskSyncLock)
				{
					subscriberState = _subscribers.GetOrAdd(subscriber, (newSubscriber) => new SubscriberState(_previousCompletedNotificationTask, _currentNotificationTaskSource.Task));
				}
			}

			// ReSharper disable once PossibleNullReferenceException
			return subscriberState.AcquireSubscriberTask(cancellationToken);
		}

		/// <inheritdoc />
		public void NotifyAllSubscribers(TEventArgs eventArgs)
		{
			TaskCompletionSource<TEventArgs> currentNotificationTaskSource;
			lock (_currentNotificationTaskSyncLock)
			{
				// Notifying after disposal throws.
				Requires.ValidState(!_isDisposed, $"The {GetType()} was already disposed");

				// Save the current task into the previous one and create the next one to hand off the newly arriving subscribers
				_previousCompletedNotificationTask = _currentNotificationTaskSource.Task;
				// Asynchronous continuations keep subscriber code from running inline on the
				// notifying thread.
				var nextTaskSource = new TaskCompletionSource<TEventArgs>(TaskCreationOptions.RunContinuationsAsynchronously);
				foreach (var subscriberState in _subscribers.Values)
				{
					subscriberState.SetUpdatedNotificationTask(nextTaskSource.Task);
				}
				currentNotificationTaskSource = _currentNotificationTaskSource;
				_currentNotificationTaskSource = nextTaskSource;
			}
			// The result is set outside the lock, after every subscriber has been moved to the
			// next task.
			currentNotificationTaskSource.TrySetResult(eventArgs);
		}

		/// <inheritdoc />
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Performs the actual disposal
		/// </summary>
		/// <param name="managedDispose">Whether the disposal is explicit</param>
		protected virtual void Dispose(bool managedDispose)
		{
			if (managedDispose && !_isDisposed)
			{
				lock (_currentNotificationTaskSyncLock)
				{
					_isDisposed = true;
					// Waiters on the current task end as cancelled.
					_currentNotificationTaskSource.TrySetCanceled();
				}
			}
		}
	}
}
