using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin.Multithreading
{
	/// <summary>
	/// A notification that subscribers wait for; TaskNotificationSink implements it.
	/// </summary>
	public interface ITaskNotificationSink
	{
		Task WaitAsync(object subscriber, CancellationToken cancellationToken);
	}

	/// <summary>
	/// A notification that hands its arguments to the waiting subscribers.
	/// </summary>
	public interface ITaskNotificationSink<TEventArgs> : ITaskNotificationSink
	{
		new Task<TEventArgs> WaitAsync(object subscriber, CancellationToken cancellationToken);

		void NotifyAllSubscribers(TEventArgs eventArgs);
	}
}
