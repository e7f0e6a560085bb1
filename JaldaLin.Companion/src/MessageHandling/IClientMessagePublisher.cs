/*
 * Sends a notification context to a client asynchronously; the type parameter must derive from
 * NotificationMessage, and preventMessageLogging defaults to false.
 */
using System.Threading.Tasks;
using JaldaLin.Services.Contracts.Companion.General.Notifications;

namespace JaldaLin.Companion.MessageHandling
{
    public interface IClientMessagePublisher
    {
        Task SendMessageAsync<TNotification>(
            IReadOnlyMessageContext<TNotification> messageContext,
            bool preventMessageLogging = false
        )
            where TNotification : NotificationMessage;
    }
}
