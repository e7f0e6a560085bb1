using System;
using System.Threading;
using System.Threading.Tasks;
using JaldaLin.Validations;
using Microsoft.Extensions.Logging;

namespace JaldaLin.Multithreading
{
	/// <summary>
	/// Limits the number of allowed concurrent task executions
	/// </summary>
	public class TaskConcurrencyLimiter : IDisposable
	{
		private readonly SemaphoreSlim _executionSemaphore;
		private volatile bool _isDisposed;
		private int _activeExecutions;
		private int _maximumConcurrencyLevel;
		private readonly ILogger _optionalLog;
		private readonly object _concurrencyLevelConfigurationSync;

		/// <summary>
		/// Creates a new task concurrency limiter
		/// </summary>
		/// <param name="maximumConcurrencyLevel">The max concurrency level, above which the limiter will hold back new tasks</param>
		/// <param name="optionalLog">An optional logger for concurrency tracking</param>
		public TaskConcurrencyLimiter(int maximumConcurrencyLevel, ILogger optionalLog = null)
		{
			// The limit must be positive; the semaphore starts with that many free slots.
			Requires.Range(maximumConcurrencyLevel > 0, nameof(maximumConcurrencyLevel));
			_maximumConcurrencyLevel = maximumConcurrencyLevel;
			_executionSemaphore = new SemaphoreSlim(_maximumConcurrencyLevel);
			_optionalLog = optionalLog;
			_concurrencyLevelConfigurationSync = new object();
			_optionalLog?.LogInformation($"The concurrency limiter was initialized with a maximum level of {_maximumConcurrencyLevel}");
		}

		/// <summary>
		/// Gets or sets the maximum concurrency level
		/// </summary>
		public int MaximumConcurrencyLevel
		{
			get
			{
				lock (_concurrencyLevelConfigurationSync)
					return _maximumConcurrencyLevel;
			}
			set
			{
				Requires.Range(value > 0, nameof(MaximumConcurrencyLevel));
				lock (_concurrencyLevelConfigurationSync)
				{
					if (_maximumConcurrencyLevel != value)
					{
						_optionalLog?.LogInformation($"The concurrency limiter is about to readjust its limit from {_maximumConcurrencyLevel} to {value}");
						// Start by calling Release or WaitAsync as necessary to adjust the level of concurrency
						var semaphoreLimitChange = value - _maximumConcurrencyLevel;
						if (semaphoreLimitChange > 0)
						{
							// The semaphore was created without a maximum count, so releasing
							// extra slots cannot exceed a ceiling.
							_executionSemaphore.Release(semaphoreLimitChange);
						}
						else
						{
							for (; semaphoreLimitChange < 0; semaphoreLimitChange++)
							{
								// Discard the return value, the intent is to (gradually) FIFO-dequeue the tokens in the queue just by requesting them
								_ = _executionSemaphore.WaitAsync();
							}
						}
					}
					// Stored under the same lock as the semaphore adjustment, so the getter never
					// sees the new value before the adjustment was issued.
					_maximumConcurrencyLevel = value;
				}
			}
		}

		/// <summary>
		/// Waits, asynchronously, for permission to execute, and returns a disposable token that indicates when the execution has completed and the slot on the limiter has been reliquished
		/// </summary>
		/// <param name="cancellationToken">The cancellation token</param>
		/// <returns>A disposable wait token. Upon disposal the wait is released</returns>
		public async Task<IDisposable> WaitAsync(CancellationToken cancellationToken)
		{
			// If cancelled, this throws before a token is created, so no slot is held.
			await _executionSemaphore.WaitAsync(cancellationToken);
			return new Token(this);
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
		/// <param name="managed">Whether the disposal is occurring explicitly</param>
		protected virtual void Dispose(bool managed)
		{
			if (managed && !_isDisposed)
			{
				_isDisposed = true;
				_executionSemaphore.Dispose();
			}
		}

		/// <summary>
		/// Represents the execution token for a task via the limiter
		/// </summary>
		private sealed class Token : IDisposable
		{
			private bool _isTaken;
			private TaskConcurrencyLimiter _limiter;

			internal Token(TaskConcurrencyLimiter limiter)
			{
				_limiter = limiter;
				_isTaken = true;
				// This counter only feeds the log messages; the semaphore alone enforces the
				// limit.
				var newActiveExecutions = Interlocked.Increment(ref _limiter._activeExecutions);
				_limiter._optionalLog?.LogDebug($"The concurrency limiter granted task execution. Running {newActiveExecutions} concurrent tasks out of {_limiter._maximumConcurrencyLevel} maximum");
			}

			/// <summary>
			/// Releases the limiter, removing the current execution from the semaphore
			/// </summary>
			public void Dispose()
			{
				try
				{
					// The flag makes Dispose idempotent, so disposing twice does not release an
					// extra slot.
					if (_isTaken)
					{
						_limiter._executionSemaphore.Release();
						var newActiveExecutions = Interlocked.Decrement(ref _limiter._activeExecutions);
						_limiter._optionalLog?.LogDebug($"A task finished executing. Running {newActiveExecutions} concurrent tasks out of {_limiter._maximumConcurrencyLevel} maximum");
					}
				}
				catch
				{
					// Swallow it
				}
				// Cleared even when the release threw, so a repeated Dispose does not release
				// again.
				_isTaken = false;
			}
		}
	}
}
