/*
 * Event data carrying a published notification message context, checked with Requires.NotNull in
 * the constructor and kept in a getter-only property for the object's lifetime.
 */
using System;
using JaldaLin.Services.Contracts.Companion.General.Notifications;
using JaldaLin.Validations;

namespace JaldaLin.Companion.MessageHandling.EventArgs
{
    public class MessageDispatcherPublishedEventArgs : System.EventArgs
    {
        public MessageDispatcherPublishedEventArgs(
            IReadOnlyMessageContext<NotificationMessage> publishedMessage
            )
        {
            Requires.NotNull(publishedMessage, nameof(publishedMessage));
            
            PublishedMessage = publishedMessage;
        }

        public IReadOnlyMessageContext<NotificationMessage> PublishedMessage { get; }
    }
}
