using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin.Multithreading
{
	/// <summary>
	/// Represents a TaskCompletionSource that ensures that asynchronous continuations don't happen on the completing thread and is equivalent to .NET 4.6.1's Task.RunContinuationsAsynchronously, but without requiring the use of a later target framework.
	/// </summary>
	[Obsolete("Use TaskCompletionSource with TaskCreationOptions.RunContinuationsAsynchronously in the constructor (available from .NET 4.6.1)", true)]
	public class TaskCompletionSourceAsynchronousContinuation<TResult>
	{
		private TaskCompletionSource<TResult> _internalTaskCompletionSource;

		/// <summary>
		/// Creates a new instance
		/// </summary>
		public TaskCompletionSourceAsynchronousContinuation()
		{
			_internalTaskCompletionSource = new TaskCompletionSource<TResult>();
		}

		/// <summary>
		/// Gets the inner task
		/// </summary>
		public Task<TResult> Task
		{
			get { return _internalTaskCompletionSource.Task; }
		}

		/// <summary>
		/// Attempts to set the task as faulted, correcting the problem of inline execution
		/// </summary>
		/// <param name="exception">The exception to set</param>
		/// <returns>True if the exception was set, false otherwise</returns>
		public bool TrySetException(Exception exception)
		{
			return ExecuteAsynchronously(() => _internalTaskCompletionSource.TrySetException(exception));
		}

		/// <summary>
		/// Attempts to set the task as faulted, correcting the problem of inline execution
		/// </summary>
		/// <param name="exceptions">The exceptions to set</param>
		/// <returns>True if the exception was set, false otherwise</returns>
		public bool TrySetException(IEnumerable<Exception> exceptions)
		{
			return ExecuteAsynchronously(() => _internalTaskCompletionSource.TrySetException(exceptions));
		}

		/// <summary>
		/// Sets the task as faulted, correcting the problem of inline execution
		/// </summary>
		/// <param name="exception">The exception to set</param>
		public void SetException(Exception exception)
		{
			ExecuteAsynchronously(() => _internalTaskCompletionSource.SetException(exception));
		}

		/// <summary>
		/// Sets the task as faulted, correcting the problem of inline execution
		/// </summary>
		/// <param name="exceptions">The exceptions to set</param>
		public void SetException(IEnumerable<Exception> exceptions)
		{
			ExecuteAsynchronously(() => _internalTaskCompletionSource.SetException(exceptions));
		}

		/// <summary>
		/// Attempts to set the task result, correcting the problem of inline execution
		/// </summary>
		/// <param name="result">The result to set</param>
		/// <returns>True if the result was set, false otherwise</returns>
		public bool TrySetResult(TResult result)
		{
			return ExecuteAsynchronously(() => _internalTaskCompletionSource.TrySetResult(result));
		}

		/// <summary>
		/// Sets the task result, correcting the problem of inline execution
		/// </summary>
		/// <param name="result">The result to set</param>
		public void SetResult(TResult result)
		{
			ExecuteAsynchronously(() => _internalTaskCompletionSource.SetResult(result));
		}

		/// <summary>
		/// Attempts to set the task as cancelled, correcting the problem of inline execution
		/// </summary>
		/// <returns>True if the result was set, false otherwise</returns>
		public bool TrySetCanceled()
		{
			return ExecuteAsynchronously(() => _internalTaskCompletionSource.TrySetCanceled());
		}

		/// <summary>
		/// Sets the task as cancelled, correcting the problem of inline execution
		/// </summary>
		public void SetCanceled()
		{
			ExecuteAsynchronously(() => _internalTaskCompletionSource.SetCanceled());
		}

		/// <summary>
		/// The class is marked obsolete as an error, so any use of it fails to compile.
		/// </summary>
		private void ExecuteAsynchronously(Action action)
		{
			FakeSynchronizationContext.Execute(action);
		}

		private T ExecuteAsynchronously<T>(Func<T> action)
		{
			return FakeSynchronizationContext.Execute(action);
		}

		/// <summary>
		/// While the task is being completed this context is current. Because it is not the default
		/// context, await continuations are not run inline on the completing thread and are queued
		/// instead.
		/// </summary>
		private class FakeSynchronizationContext : SynchronizationContext
		{
			/// <summary>
			/// One instance per thread, so a thread's Execute calls always install the same object.
			/// </summary>
			private static readonly ThreadLocal<FakeSynchronizationContext> s_context = new ThreadLocal<FakeSynchronizationContext>(
				() => new FakeSynchronizationContext());

			private FakeSynchronizationContext()
			{
			}

			public static FakeSynchronizationContext Instance
			{
				get { return s_context.Value; }
			}

			public static void Execute(Action action)
			{
				var currentContext = Current;
				// The caller's context is saved first so it can be restored afterwards.
				SetSynchronizationContext(Instance);

				try
				{
					action();
				}
				finally
				{
					// Restored even when completing throws, for example when Set* finds the task
					// already completed.
					SetSynchronizationContext(currentContext);
				}
			}

			public static T Execute<T>(Func<T> action)
			{
				var currentContext = Current;
				SetSynchronizationContext(Instance);

				try
				{
					return action();
				}
				finally
				{
					SetSynchronizationContext(currentContext);
				}
			}

			public override SynchronizationContext CreateCopy()
			{
				// Copies return the same instance.
				return this;
			}

			public override void OperationStarted()
			{
				// Any attempt to schedule work through this context throws; it exists only to be
				// current while the completion runs.
				throw new NotImplementedException("OperationStarted");
			}

			public override void OperationCompleted()
			{
				throw new NotImplementedException("OperationCompleted");
			}

			public override void Post(SendOrPostCallback d, object state)
			{
				throw new NotImplementedException("Post");
			}

			public override void Send(SendOrPostCallback d, object state)
			{
				throw new NotImplementedException("Send");
			}
		}
	}
}
