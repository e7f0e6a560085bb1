using JaldaLin.Services.Contracts.Companion.General;
using JaldaLin.Services.Contracts.Companion.General.Contexts;
using JaldaLin.Validations;

namespace JaldaLin.Companion.MessageHandling
{
    /// <summary>
    /// Starts a message context for a message the host itself sends: it carries the processing stage and
    /// identity contexts that the dispatcher reads, plus the given ones.
    /// </summary>
    public static class MessageContextExtensions
    {
        public static IReadOnlyMessageContext<TMessage> CreateContext<TMessage>(this TMessage message, params MessageContext[] messageContexts)
            where TMessage : Message
        {
            Requires.NotNull(message, nameof(message));
            return new ReadOnlyMessageContext(message).OutOfBandCloneFor(message, messageContexts);
        }
    }
}
