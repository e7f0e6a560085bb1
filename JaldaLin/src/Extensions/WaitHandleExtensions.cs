/*
 * Exposes a wait handle as a task. A background task blocks on the handle and a private reset
 * event. It completes the task with true when the handle is signaled and cancels it when Dispose
 * sets the event. A lock guards the event, so Dispose never sets it after the waiting side has
 * disposed it and cleared the field.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using JaldaLin.Validations;

namespace JaldaLin.Extensions {
	public static class WaitHandleExtensions {
		public static WaitHandleRegistration ToTask(this WaitHandle waitHandle) {
			Requires.NotNull(waitHandle, "waitHandle");

			return new WaitHandleRegistration(waitHandle);
		}

		public sealed class WaitHandleRegistration : IDisposable {
			private readonly TaskCompletionSource<bool> _handleRegistration;
			private AutoResetEvent _disposeEvent;
			private object _disposeLock;

			internal WaitHandleRegistration(WaitHandle waitHandle) {
				_handleRegistration = new TaskCompletionSource<bool>();
				_disposeEvent = new AutoResetEvent(false);
				_disposeLock = new object();

				Task.Factory.StartNew(() => {
					// WaitAny returns the lowest signaled index, so if both are set the handle
					// wins and the result is true.
					int handleIndex = WaitHandle.WaitAny(new[] { waitHandle, _disposeEvent });
					if (handleIndex == 0)
						_handleRegistration.TrySetResult(true);
					else
						_handleRegistration.TrySetCanceled();

					lock (_disposeLock) {
						_disposeEvent.Dispose();
						_disposeEvent = null;
					}
				}, CancellationToken.None, TaskCreationOptions.DenyChildAttach, TaskScheduler.Default);
			}

			public Task Task {
				get { return _handleRegistration.Task; }
			}

			public void Dispose() {
				// After the wait has ended the field is null, and Dispose returns without doing
				// anything.
				lock (_disposeLock) {
					var disposeEvent = _disposeEvent;
					if (disposeEvent == null)
						return;

					disposeEvent.Set();
				}
			}
		}
	}
}
