/*
 * Holds a message together with context objects keyed by their exact runtime type, and lets
 * callers query, clone and export them without changing the instance. Cloning copies the
 * type-keyed map and overlays supplied contexts, so a new context replaces any existing one of the
 * same type. Out-of-band clones first add fresh processing-stage and identity contexts. Contexts
 * marked non-serializable are left out of both the interop DTO and the log string.
 */
using JaldaLin.Companion.Contexts;
using JaldaLin.Services.Contracts.Companion.General;
using JaldaLin.Services.Contracts.Companion.General.Contexts;
using JaldaLin.Validations;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaldaLin.Companion.MessageHandling
{
    internal class ReadOnlyMessageContext : IReadOnlyMessageContext
    {
        /// <summary>
        /// Keys are exact runtime types, so a lookup by a base class or interface type finds
        /// nothing.
        /// </summary>
        private readonly Dictionary<Type, MessageContext> _messageContexts;
        private static readonly JsonSerializerSettings _sanitizeSerializerSettings = PrepareSanitizationSerializationSettings();

        public ReadOnlyMessageContext(Message message) : this(message, new Dictionary<Type, MessageContext>()) { }

        public ReadOnlyMessageContext(
           Message message,
           params MessageContext[] messageContexts) : this(message, messageContexts.ToDictionary(messageContext => messageContext.GetType()))
        {
        }

        private ReadOnlyMessageContext(Message providedMessage, Dictionary<Type, MessageContext> providedContexts)
        {
            Requires.NotNull(providedContexts, nameof(providedContexts));
            Requires.NotNull(providedMessage, nameof(providedMessage));

            _messageContexts = providedContexts;
            Message = providedMessage;
        }

        public Message Message { get; private set; }

        public bool HasContext<TContext>() => _messageContexts.ContainsKey(typeof(TContext));

        /// <summary>
        /// Throws rather than returning null, so callers unsure of presence should check HasContext
        /// first.
        /// </summary>
        public TContext GetContext<TContext>() where TContext : MessageContext
        {
            if (!_messageContexts.TryGetValue(typeof(TContext), out var context))
            {
                throw new InvalidOperationException($"The message context '{typeof(TContext)}' could not be found");
            }

            // The cast succeeds because each entry is stored under its own runtime type.
            return (TContext)context;
        }

        public IReadOnlyMessageContext<TNewMessage> OutOfBandCloneFor<TNewMessage>(TNewMessage newMessage) where TNewMessage : Message => OutOfBandCloneFor(newMessage, Array.Empty<MessageContext>());

        public IReadOnlyMessageContext<TNewMessage> CloneFor<TNewMessage>(TNewMessage newMessage) where TNewMessage : Message
        {
            Requires.NotNull(newMessage, nameof(newMessage));

            if (ReferenceEquals(newMessage, Message))
            {
                // With the same message reference, the clone just wraps this instance.
                return new ReadOnlyMessageContext<TNewMessage>(this);
            }
            else
            {
                // The new instance receives this same dictionary object, not a copy.
                return new ReadOnlyMessageContext<TNewMessage>(new ReadOnlyMessageContext(newMessage, _messageContexts));
            }
        }

        public IReadOnlyMessageContext<TNewMessage> OutOfBandCloneFor<TNewMessage>(TNewMessage newMessage, params MessageContext[] messageContexts) where TNewMessage : Message
        {
            // The defaults come first, so a caller-supplied context of the same type overwrites
            // them in CloneFor; for example, passing an IdentityMessageContext replaces the fresh
            // one.
            var requiredOutOfBandMessageContexts = new MessageContext[]
            {
                new ProcessingStageMessageContext(),
                new IdentityMessageContext()
            };

            return CloneFor(newMessage, requiredOutOfBandMessageContexts.Concat(messageContexts).ToArray());
        }

        public IReadOnlyMessageContext<TNewMessage> CloneFor<TNewMessage>(TNewMessage newMessage, params MessageContext[] messageContexts) where TNewMessage : Message
        {
            Requires.NotNull(newMessage, nameof(newMessage));
            // An empty array is rejected here, so callers adding nothing use the single-argument
            // overload. OutOfBandCloneFor always passes at least two contexts.
            Requires.NotNullOrEmptyOrNullElements(messageContexts, nameof(messageContexts));

            // Copying the map keeps this instance's contexts unchanged when entries are
            // overwritten below.
            var newMessageContexts = new Dictionary<Type, MessageContext>(_messageContexts);

            foreach (var messageContext in messageContexts)
            {
                newMessageContexts[messageContext.GetType()] = messageContext;
            }

            return new ReadOnlyMessageContext<TNewMessage>(new ReadOnlyMessageContext(newMessage, newMessageContexts));
        }

        public InteropMessageContextDto ToInteropDto()
        {
            return new InteropMessageContextDto
            {
                Message = Message,
                MessageContexts = _messageContexts.Values.Where(x => !(x is INonSerializableMessageContext)).ToArray()
            };
        }

        public override string ToString()
        {
            // Minimum-loggable and non-loggable messages are written as their type name only, with
            // no serialized body.
            var msg = Message != null ? Message.GetType().Name + (Message is IMinimumLoggableMessage || Message is INonLoggableMessage ? string.Empty : "-" + JsonConvert.SerializeObject(Message, _sanitizeSerializerSettings)) : "null";
            // Null context entries are filtered here, while ToInteropDto does not filter them.
            var ctx = _messageContexts?.Values != null ? JsonConvert.SerializeObject(_messageContexts.Values.Where(msgContext => msgContext != null && !(msgContext is INonSerializableMessageContext)), _sanitizeSerializerSettings) : "null";

            return $"(Message: {msg}, Contexts: {ctx})";
        }

        private static JsonSerializerSettings PrepareSanitizationSerializationSettings()
        {
            // Built once through the static field and shared by every ToString call.
            var settings = new JsonSerializerSettings();
            settings.ContractResolver = new GlobalSanitizationSerializerContractResolver();
            settings.TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple;

            return settings;
        }
    }
}
