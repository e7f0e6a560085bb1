using JaldaLin.Validations;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin.Extensions
{
	/// <summary>
	/// Implements extensions for wait handle event-based asynchronous programming
	/// by registering an action to be performed once the wait handle has been
	/// signaled.
	/// </summary>
	public sealed class WaitHandleRegistration : IDisposable
	{
		/// <summary>
		/// A task associated to the completion source for tracking an event.
		/// </summary>
		private readonly TaskCompletionSource<bool> _handleRegistration;
		/// <summary>
		/// An auto reset event for disposal.
		/// </summary>
		private AutoResetEvent _disposeEvent;
		/// <summary>
		/// A locking object for avoiding race conditions when disposing events.
		/// </summary>
		private readonly Object _disposeLock;

		/// <summary>
		/// Initializes a new instance of the <see cref="WaitHandleRegistration" /> class.
		/// </summary>
		/// <param name="waitHandle">The wait handle.</param>
		/// <exception cref="ArgumentNullException">waitHandle</exception>
		internal WaitHandleRegistration(WaitHandle waitHandle)
		{
			Requires.NotNull(waitHandle, "waitHandle");

			// Continuations of Task run asynchronously, so awaiting code never runs inline on the
			// blocked pool thread before its cleanup.
			_handleRegistration = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
			_disposeEvent = new AutoResetEvent(false);
			_disposeLock = new Object();


			// One pool thread stays blocked until the handle is signaled or the registration is
			// disposed.
			Task.Run(() =>
			{
				try
				{
					// Index 0 means the handle fired and index 1 means Dispose was called; if both
					// are signaled, WaitAny returns the lower index, so the signal wins.
					int waitHandleResult = WaitHandle.WaitAny(new WaitHandle[]
					{
						waitHandle,
						this._disposeEvent
					});

					if (waitHandleResult == 0)
						this._handleRegistration.TrySetResult(true);
					else
						this._handleRegistration.TrySetCanceled();
				}
				catch (Exception ex)
				{
					// For example, an already disposed handle faults the task instead of leaving
					// it pending.
					this._handleRegistration.TrySetException(ex);
				}
				finally
				{
					// The event is cleared under the same lock as Dispose, so a later Dispose
					// finds null and never sets a disposed event.
					lock (this._disposeLock)
					{
						this._disposeEvent.Dispose();
						this._disposeEvent = null;
					}
				}
			});
		}
		#region Public Properties
		/// <summary>
		/// Gets the task that is resolved when the handle is signaled.
		/// </summary>
		/// <value>The task.</value>
		public Task Task
		{
			get { return _handleRegistration.Task; }
		}
		#endregion
		#region IDisposable Implementation
		/// <summary>
		/// Cancels the registration if the handle has not been signaled yet.
		/// </summary>
		public void Dispose()
		{
			// This cancels only while the wait is still pending, and calling it repeatedly is
			// harmless.
			lock (_disposeLock)
				_disposeEvent?.Set();
		}
		#endregion
	}
}
