/*
 * Turns a cancellation token into a task that ends canceled when the token fires or the
 * registration is disposed, whichever comes first. The token callback and Dispose both go through
 * one method guarded by an interlocked counter, so the cancel and the unregistering happen at most
 * once. The obsolete source below builds on this to cancel itself only after the source token's
 * task has ended and a minimum delay has passed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using JaldaLin.Multithreading;

namespace JaldaLin.Extensions {
	public static class CancellationTokenExtensions {
		public static CancellationTokenTaskRegistration ToTask(this CancellationToken cancellationToken) {
			return new CancellationTokenTaskRegistration(cancellationToken);
		}

		public sealed class CancellationTokenTaskRegistration : IDisposable {
			private CancellationTokenRegistration? _tokenRegistration;
			private readonly TaskCompletionSourceAsynchronousContinuation<bool> _taskCompletionSource;
			private int _disposeLock;

			internal CancellationTokenTaskRegistration(CancellationToken cancellationToken) {
				_taskCompletionSource = new TaskCompletionSourceAsynchronousContinuation<bool>();
				// With CancellationToken.None nothing is registered, so the task ends only when
				// the registration is disposed.
				if (cancellationToken != CancellationToken.None) {
					_tokenRegistration = cancellationToken.Register(() => {
						DisposeTokenRegistration();
					});

					// Covers a token that was already canceled; if the callback has already run,
					// the counter makes this call do nothing.
					if (cancellationToken.IsCancellationRequested) {
						DisposeTokenRegistration();
					}
				}
			}

			public Task Task {
				get { return _taskCompletionSource.Task; }
			}

			public void Dispose() {
				DisposeTokenRegistration();
			}

			private void DisposeTokenRegistration() {
				// Only the first caller sees 1, so TrySetCanceled and the registration's disposal
				// run once even if Dispose and the token callback race.
				if (Interlocked.Increment(ref _disposeLock) == 1) {
					_taskCompletionSource.TrySetCanceled();
					_tokenRegistration?.Dispose();
					_tokenRegistration = null;
				}
			}
		}

		/// <summary>
		/// Obsolete as an error, so any code that references this type fails to compile.
		/// </summary>
		[Obsolete("Not optimized", true)]
		public sealed class MinimumWaitCancellationTokenSource : CancellationTokenSource {
			private readonly CancellationTokenTaskRegistration _cancellationTokenTaskRegistration;
			private volatile bool _isDisposed;

			internal MinimumWaitCancellationTokenSource(CancellationToken sourceCancellationToken, TimeSpan minimumWait) {
				_cancellationTokenTaskRegistration = sourceCancellationToken.ToTask();

				Task.Run(async () => {
					try {
						// WhenAll finishes only after both tasks end. Example: minimumWait of 5s
						// and the token canceled at 2s; the token task is canceled at 2s, the
						// delay ends at 5s, WhenAll throws then, and Cancel follows.
						await Task.WhenAll(_cancellationTokenTaskRegistration.Task, Task.Delay(minimumWait));
					}
					catch {
						//the tasks were canceled, it's okay
					}

					DisposeCancellationTokenRegistration();

					try {
						//In the time it took to wait for this task to complete it's possible that the cancellation token source could be disposed.
						if (!_isDisposed)
							Cancel();
					}
					catch {
						//If this fails it probably means the cancellation token source has been disposed
					}
				});
			}

			protected override void Dispose(bool disposing) {
				if (disposing) {
					// Set before the registration is disposed, because that disposal cancels the
					// watched task and lets the background wait reach its _isDisposed check.
					_isDisposed = true;
					DisposeCancellationTokenRegistration();
				}

				base.Dispose(disposing);
			}

			private void DisposeCancellationTokenRegistration() {
				_cancellationTokenTaskRegistration.Dispose();
			}
		}
	}
}
