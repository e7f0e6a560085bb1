/*
 * Runs every subscriber of an async event one after another and then awaits them together, so each
 * handler starts only once the previous one has finished. Also holds an obsolete generic EventArgs
 * that carries a single value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin.Events
{
	public static class AsyncEventExtensions
	{
		public static async Task InvokeAsync<TEventArgs>(
			this AsyncEventHandler<TEventArgs> eventHandler, object sender, TEventArgs args, CancellationToken cancellationToken)
			where TEventArgs : EventArgs
		{
			// A null handler gives an empty array, so nothing runs.
			AsyncEventHandler<TEventArgs>[] subscribers = eventHandler?.GetInvocationList().Cast<AsyncEventHandler<TEventArgs>>().ToArray()
				?? Array.Empty<AsyncEventHandler<TEventArgs>>();

			if(subscribers.Length != 0)
			{
				List<Task> subscriberTasks = new List<Task>(subscribers.Length);

				foreach(AsyncEventHandler<TEventArgs> subscriber in subscribers)
				{
					Task subscriberTask = subscriber(sender, args, cancellationToken);
					subscriberTasks.Add(subscriberTask);
					// WhenAny waits for completion without rethrowing, so a faulted subscriber
					// does not stop later ones; WhenAll below then surfaces any failures.
					await Task.WhenAny(subscriberTask);
				}

				await Task.WhenAll(subscriberTasks);
			}
		}
	}

	[Obsolete("Inherit your event args class straight from EventArgs instead.")]
	public class EventArgs<T> : EventArgs
	{
		public EventArgs(T val) { Value = val; }

		public T Value { get; private set; }
	}
}
