using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin.Events
{
	/// <summary>
	/// An event handler that runs asynchronously; AsyncEventExtensions.InvokeAsync awaits each subscriber.
	/// </summary>
	public delegate Task AsyncEventHandler<in TEventArgs>(object sender, TEventArgs args, CancellationToken cancellationToken);
}
