/*
 * Event data carrying a client id, which the constructor checks with Requires.NotNull before
 * storing it in a getter-only property.
 */
using System;
using JaldaLin.Validations;

namespace JaldaLin.Companion.MessageHandling.EventArgs
{
    public class MessageDispatcherClientRegistrationEventArgs : System.EventArgs
    {
        public MessageDispatcherClientRegistrationEventArgs(string clientId)
        {
            Requires.NotNull(clientId, nameof(clientId));

            ClientId = clientId;
        }

        public string ClientId { get; }
    }
}
