/*
 * Takes a request message context and asynchronously returns a notification message context for
 * it.
 */
using System.Threading.Tasks;
using JaldaLin.Services.Contracts.Companion.General.Notifications;
using JaldaLin.Services.Contracts.Companion.General.Requests;

namespace JaldaLin.Companion.MessageHandling
{
    public interface IClientMessageServiceRouter
    {
        Task<IReadOnlyMessageContext<NotificationMessage>> TryProcessMessageAsync(
            IReadOnlyMessageContext<RequestMessage> messageContext
        );
    }
}
