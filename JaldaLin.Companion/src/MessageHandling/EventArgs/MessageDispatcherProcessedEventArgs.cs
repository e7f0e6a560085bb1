/*
 * Event data pairing a request message context with a notification message context passed as the
 * response; the constructor checks both with Requires.NotNull.
 */
using System;
using JaldaLin.Services.Contracts.Companion.General.Notifications;
using JaldaLin.Services.Contracts.Companion.General.Requests;
using JaldaLin.Validations;

namespace JaldaLin.Companion.MessageHandling.EventArgs
{
    public class MessageDispatcherProcessedEventArgs : System.EventArgs
    {
        public MessageDispatcherProcessedEventArgs(
            IReadOnlyMessageContext<RequestMessage> requestMessage,
            IReadOnlyMessageContext<NotificationMessage> responseMessage
            )
        {
            Requires.NotNull(requestMessage, nameof(requestMessage));
            Requires.NotNull(responseMessage, nameof(responseMessage));

            // Both properties are getter-only, so the pair set here stays fixed for the object's
            // lifetime.
            RequestMessage = requestMessage;
            ResponseMessage = responseMessage;
        }

        public IReadOnlyMessageContext<RequestMessage> RequestMessage { get; }
        public IReadOnlyMessageContext<NotificationMessage> ResponseMessage { get; }
    }
}
