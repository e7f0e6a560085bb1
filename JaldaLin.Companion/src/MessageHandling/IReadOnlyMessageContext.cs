using JaldaLin.Services.Contracts.Companion.General;
using JaldaLin.Services.Contracts.Companion.General.Contexts;

namespace JaldaLin.Companion.MessageHandling
{
   /// <summary>
   /// Defines a message context.
   /// </summary>
   public interface IReadOnlyMessageContext
   {
      /// <summary>
      /// Gets the message of the context.
      /// </summary>
      Message Message { get; }

      /// <summary>
      /// Returns a value indicating whether the specified context exists in the message context dictionary.
      /// </summary>
      /// <typeparam name="TContext">The context data type.</typeparam>
      /// <returns>True if the context exists, otherwise false.</returns>
      bool HasContext<TContext>();

      /// <summary>
      /// Gets the context data of the specified type.
      /// </summary>
      /// <typeparam name="TContext">The context data type.</typeparam>
      /// <returns>The context data if the context exists, otherwise the default value of the data type.</returns>
      TContext GetContext<TContext>() where TContext : MessageContext;

      /// <summary>
      /// Returns a read-only message context minus any context message data for the specific message type.
      /// </summary>
      /// <typeparam name="TNewMessage">The message type.</typeparam>
      /// <param name="newMessage">The new message being cloned for.</param>
      /// <returns>The read-only cloned message context.</returns>
      IReadOnlyMessageContext<TNewMessage> OutOfBandCloneFor<TNewMessage>(TNewMessage newMessage) where TNewMessage : Message;

      /// <summary>
      /// Returns a read-only message context minus any context message data for the specific message type.
      /// </summary>
      /// <typeparam name="TNewMessage">The message type.</typeparam>
      /// <param name="newMessage">The new message being cloned for.</param>
      /// <param name="messageContexts">Message contexts to be cloned.</param>
      /// <returns>The read-only cloned message context.</returns>
      IReadOnlyMessageContext<TNewMessage> OutOfBandCloneFor<TNewMessage>(TNewMessage newMessage, params MessageContext[] messageContexts) where TNewMessage : Message;

      /// <summary>
      /// Returns a read-only context clone for the new message, minus the original message.
      /// </summary>
      /// <typeparam name="TNewMessage">The type of the new message.</typeparam>
      /// <param name="newMessage">The new message object.</param>
      /// <returns>The new read-only message context.</returns>
      IReadOnlyMessageContext<TNewMessage> CloneFor<TNewMessage>(TNewMessage newMessage) where TNewMessage : Message;

      /// <summary>
      /// Returns a read-only context clone for the new message, minus the original message.
      /// </summary>
      /// <typeparam name="TNewMessage">The type of the new message.</typeparam>
      /// <param name="newMessage">The new message object.</param>
      /// <param name="messageContexts">Message contexts to be cloned.</param>
      /// <returns>The new read-only message context.</returns>
      IReadOnlyMessageContext<TNewMessage> CloneFor<TNewMessage>(TNewMessage newMessage, params MessageContext[] messageContexts) where TNewMessage : Message;

      /// <summary>
      /// Creates a serializable DTO for this message context instance.
      /// </summary>
      /// <returns>The serializable DTO for this message context instance.</returns>
      InteropMessageContextDto ToInteropDto();
   }

   /// <summary>
   /// Defines a message context.
   /// </summary>
   /// <typeparam name="TMessage">The message type</typeparam>
   public interface IReadOnlyMessageContext<out TMessage> : IReadOnlyMessageContext where TMessage : Message
   {
      /// <summary>
      /// Gets the message of the context.
      /// </summary>
      new TMessage Message { get; }
   }
}
