/*
 * Presents an untyped read-only message context as one typed to a specific message class, and
 * forwards every member to the wrapped context.
 */
using JaldaLin.Services.Contracts.Companion.General;
using JaldaLin.Services.Contracts.Companion.General.Contexts;

namespace JaldaLin.Companion.MessageHandling
{
    /// <summary>
    /// Holds a reference to the inner context and copies nothing, so context lookups and clones
    /// always reflect the wrapped instance.
    /// </summary>
    internal class ReadOnlyMessageContext<TMessage> :
        IReadOnlyMessageContext<TMessage> where TMessage : Message
    {
        private readonly IReadOnlyMessageContext _innerMessageContext;

        internal ReadOnlyMessageContext(
            IReadOnlyMessageContext innerMessageContext)
        {
            // Not checked for null. A null inner context makes every member throw except ToString.
            _innerMessageContext = innerMessageContext;
        }

        /// <summary>
        /// Implemented explicitly so the wrapper can expose both the untyped and the typed Message
        /// property.
        /// </summary>
        Message IReadOnlyMessageContext.Message
        {
            get
            {
                return _innerMessageContext.Message;
            }
        }

        TMessage IReadOnlyMessageContext<TMessage>.Message
        {
            get
            {
                // The cast runs on every read. If the inner message is not a TMessage, the read
                // throws InvalidCastException.
                return (TMessage)_innerMessageContext.Message;
            }
        }

        public bool HasContext<TContext>()
        {
            return _innerMessageContext.HasContext<TContext>();
        }

        public TContext GetContext<TContext>()
            where TContext : MessageContext
        {
            return _innerMessageContext.GetContext<TContext>();
        }

        public IReadOnlyMessageContext<TNewMessage> OutOfBandCloneFor<TNewMessage>(
            TNewMessage newMessage) where TNewMessage : Message
        {
            return _innerMessageContext.OutOfBandCloneFor(newMessage);
        }

        public IReadOnlyMessageContext<TNewMessage> OutOfBandCloneFor<TNewMessage>(
            TNewMessage newMessage, params MessageContext[] messageContexts)
            where TNewMessage : Message
        {
            return _innerMessageContext.OutOfBandCloneFor(newMessage, messageContexts);
        }

        public IReadOnlyMessageContext<TNewMessage> CloneFor<TNewMessage>(
            TNewMessage newMessage)
            where TNewMessage : Message
        {
            return _innerMessageContext.CloneFor(newMessage);
        }

        public IReadOnlyMessageContext<TNewMessage> CloneFor<TNewMessage>(
            TNewMessage newMessage,
            params MessageContext[] messageContexts)
            where TNewMessage : Message
        {
            return _innerMessageContext.CloneFor(newMessage, messageContexts);
        }

        public InteropMessageContextDto ToInteropDto()
        {
            return _innerMessageContext.ToInteropDto();
        }

        public override string ToString()
        {
            // Falls back to this wrapper's type name when the inner context is null or its
            // ToString returns null.
            return _innerMessageContext?.ToString() ?? GetType().FullName;
        }
    }
}
