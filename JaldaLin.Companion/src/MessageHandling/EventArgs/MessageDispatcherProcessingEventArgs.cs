/*
 * Event data carrying only a request message context, with no response, checked with
 * Requires.NotNull and exposed through a getter-only property.
 */
using System;
using JaldaLin.Services.Contracts.Companion.General.Requests;
using JaldaLin.Validations;

namespace JaldaLin.Companion.MessageHandling.EventArgs
{
    public class MessageDispatcherProcessingEventArgs : System.EventArgs
    {
        public MessageDispatcherProcessingEventArgs(
            IReadOnlyMessageContext<RequestMessage> requestMessage
            )
        {
            Requires.NotNull(requestMessage, nameof(requestMessage));

            RequestMessage = requestMessage;
        }

        public IReadOnlyMessageContext<RequestMessage> RequestMessage { get; }
    }
}
