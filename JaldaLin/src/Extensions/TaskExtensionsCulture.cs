/*
 * Lets code await a task without resuming on the captured synchronization context, yet keep the
 * caller's CurrentCulture and CurrentUICulture. Each extension method wraps the task in an awaiter
 * struct that returns itself from GetAwaiter, so the await pattern calls IsCompleted, then
 * UnsafeOnCompleted if the task is pending, then GetResult. The generic and non-generic structs
 * differ only in whether GetResult returns a value.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin.Extensions
{
	public static class TaskExtensionsCulture
	{
		public static CultureAwaiter<T> WithCurrentCulture<T>(this Task<T> task)
		{
			return new CultureAwaiter<T>(task);
		}

		public static CultureAwaiter WithCurrentCulture(this Task task)
		{
			return new CultureAwaiter(task);
		}

		public struct CultureAwaiter<T> : ICriticalNotifyCompletion
		{
			private readonly Task<T> _task;

			public CultureAwaiter(Task<T> task)
			{
				this._task = task;
			}

			public CultureAwaiter<T> GetAwaiter()
			{
				return this;
			}

			public bool IsCompleted
			{
				get { return this._task.IsCompleted; }
			}

			/// <summary>
			/// The await pattern calls this only after completion; the task's own awaiter rethrows
			/// a fault's original exception rather than an AggregateException.
			/// </summary>
			public T GetResult()
			{
				return this._task.GetAwaiter().GetResult();
			}

			public void OnCompleted(Action continuation)
			{
				this.UnsafeOnCompleted(continuation);
			}

			/// <summary>
			/// OnCompleted forwards here too, so both paths capture the awaiting thread's cultures
			/// at the moment the await suspends.
			/// </summary>
			public void UnsafeOnCompleted(Action continuation)
			{
				CultureInfo thisCulture = Thread.CurrentThread.CurrentCulture;
				CultureInfo thisUiCulture = Thread.CurrentThread.CurrentUICulture;

				this._task.ConfigureAwait(false).GetAwaiter().UnsafeOnCompleted(() =>
				{
					// Saves the completing thread's own cultures so the finally block can hand
					// that thread back unchanged, even if the continuation throws.
					CultureInfo awaiterCulture = Thread.CurrentThread.CurrentCulture;
					CultureInfo awaiterUiCulture = Thread.CurrentThread.CurrentUICulture;

					Thread.CurrentThread.CurrentCulture = thisCulture;
					Thread.CurrentThread.CurrentUICulture = thisUiCulture;

					try
					{
						continuation();
					}
					finally
					{
						Thread.CurrentThread.CurrentCulture = awaiterCulture;
						Thread.CurrentThread.CurrentUICulture = awaiterUiCulture;
					}
				});
			}
		}

		/// <summary>
		/// Same culture-restoring scheme as the generic struct, for tasks that produce no result.
		/// </summary>
		public struct CultureAwaiter : ICriticalNotifyCompletion
		{
			private readonly Task _task;

			public CultureAwaiter(Task task)
			{
				this._task = task;
			}

			public CultureAwaiter GetAwaiter()
			{
				return this;
			}

			public bool IsCompleted
			{
				get { return this._task.IsCompleted; }
			}

			public void GetResult()
			{
				this._task.GetAwaiter().GetResult();
			}

			public void OnCompleted(Action continuation)
			{
				this.UnsafeOnCompleted(continuation);
			}

			public void UnsafeOnCompleted(Action continuation)
			{
				CultureInfo thisCulture = Thread.CurrentThread.CurrentCulture;
				CultureInfo thisUiCulture = Thread.CurrentThread.CurrentUICulture;

				this._task.ConfigureAwait(false).GetAwaiter().UnsafeOnCompleted(() =>
				{
					CultureInfo awaiterCulture = Thread.CurrentThread.CurrentCulture;
					CultureInfo awaiterUiCulture = Thread.CurrentThread.CurrentUICulture;

					Thread.CurrentThread.CurrentCulture = thisCulture;
					Thread.CurrentThread.CurrentUICulture = thisUiCulture;

					try
					{
						continuation();
					}
					finally
					{
						Thread.CurrentThread.CurrentCulture = awaiterCulture;
						Thread.CurrentThread.CurrentUICulture = awaiterUiCulture;
					}
				});
			}
		}
	}
}
