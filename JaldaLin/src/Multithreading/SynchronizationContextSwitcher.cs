using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace JaldaLin.Multithreading
{
	/// <summary>
	/// Allows code to switch to a given synchronization context and switch back to the original
	/// </summary>
	public class SynchronizationContextSwitcher
	{
		private readonly SynchronizationContext _uiSyncContext;

		/// <summary>
		/// Creates a new synchronization context switcher
		/// </summary>
		/// <exception cref="InvalidOperationException">The current synchronization context must not be null</exception>
		public SynchronizationContextSwitcher()
		{
			// The context is captured on the constructing thread, so the switcher must be built on
			// the context that code should return to.
			_uiSyncContext = SynchronizationContext.Current;
			if (_uiSyncContext == null)
			{
				throw new InvalidOperationException("No synchronization context is present.");
			}
		}

		/// <summary>
		/// Switches to the given signalization context immediately
		/// </summary>
		/// <returns>A synchronization context switcher awaiter.</returns>
		public SynchronizationContextSwitcherAwaiter SwitchToContextAsync()
		{
			return new SynchronizationContextSwitcherAwaiter(_uiSyncContext);
		}

		/// <summary>
		/// Represents a synchronization context switcher awaiter
		/// </summary>
		public class SynchronizationContextSwitcherAwaiter : INotifyCompletion
		{
			private readonly SynchronizationContext _uiContext;

			/// <summary>
			/// Constructs a new synchronization context switch awaiter
			/// </summary>
			/// <param name="uiContext">The UI context to switch to</param>
			public SynchronizationContextSwitcherAwaiter(SynchronizationContext uiContext)
			{
				_uiContext = uiContext;
			}

			/// <summary>
			/// Supports await operator
			/// </summary>
			public SynchronizationContextSwitcherAwaiter GetAwaiter()
			{
				// The awaiter is its own awaitable, so the result of SwitchToContextAsync can be
				// awaited directly.
				return this;
			}

			/// <summary>
			/// Whether it's necessary to switch
			/// </summary>
			public bool IsCompleted
			{
				// When already on the captured context, the await continues synchronously and
				// nothing is posted.
				get { return SynchronizationContext.Current == _uiContext; }
			}

			/// <inheritdoc />
			public void OnCompleted(Action continuation) //invoked if IsCompleted is false
			{
				// Post queues the rest of the awaiting method onto the captured context rather
				// than running it here.
				_uiContext.Post(state => continuation(), null);
			}

			/// <inheritdoc />
			public void GetResult() //invoked after await completes.
			{
			}
		}
	}
}
