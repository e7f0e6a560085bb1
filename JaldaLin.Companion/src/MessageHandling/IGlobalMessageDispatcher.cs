using JaldaLin.Companion.MessageHandling.EventArgs;
using JaldaLin.Ioc;
using JaldaLin.Services.Contracts.Companion.General.Notifications;
using JaldaLin.Services.Contracts.Companion.General.Requests;

using System;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin.Companion.MessageHandling
{
   /// <summary>
   /// Defines the message dispatch logic for remote service communication, including client registration lifecycle handling.
   /// </summary>
   public interface IGlobalMessageDispatcher
   {
      /// <summary>
      /// Fires when a client is successfully registered.
      /// </summary>
#pragma warning disable CA1003 // Use generic event handler instances (this is not supported by VS Shared Projects)
      public event Func<object, MessageDispatcherClientRegistrationEventArgs, CancellationToken, Task> ClientRegistered;
#pragma warning restore CA1003 // Use generic event handler instances

      /// <summary>
      /// Fires when a client is unregistered.
      /// </summary>
#pragma warning disable CA1003 // Use generic event handler instances (this is not supported by VS Shared Projects)
      public event Func<object, MessageDispatcherClientRegistrationEventArgs, CancellationToken, Task> ClientUnregistered;
#pragma warning restore CA1003 // Use generic event handler instances

      /// <summary>
      /// Fires when a message has been published.
      /// </summary>
#pragma warning disable CA1003 // Use generic event handler instances (this is not supported by VS Shared Projects)
      public event Func<object, MessageDispatcherPublishedEventArgs, CancellationToken, Task> MessagePublished;
#pragma warning restore CA1003 // Use generic event handler instances

      /// <summary>
      /// Fires when a message processing has started.
      /// </summary>
#pragma warning disable CA1003 // Use generic event handler instances (this is not supported by VS Shared Projects)
      public event Func<object, MessageDispatcherProcessingEventArgs, CancellationToken, Task> MessageProcessing;
#pragma warning restore CA1003 // Use generic event handler instances

      /// <summary>
      /// Fires when a message processing has completed.
      /// </summary>
#pragma warning disable CA1003 // Use generic event handler instances (this is not supported by VS Shared Projects)
      public event Func<object, MessageDispatcherProcessedEventArgs, CancellationToken, Task> MessageProcessed;
#pragma warning restore CA1003 // Use generic event handler instances

      /// <summary>
      /// Process a received remote request message.
      /// </summary>
      /// <param name="messageContext">The message context for the request.</param>
      /// <returns>The task handling this operation.</returns>
      Task ProcessMessageAsync(IReadOnlyMessageContext<RequestMessage> messageContext);

      /// <summary>
      /// Publishes a remote notification message to subscribed clients.
      /// </summary>
      /// <param name="messageContext">The message context for the notification to be published.</param>
      /// <returns>The task handling this operation.</returns>
      Task PublishMessageAsync(IReadOnlyMessageContext<NotificationMessage> messageContext);

      /// <summary>
      /// Registers the client with the specified ID, and optionally initializes the client-specific IoC with the supplied initialization task before closing the IoC to modifications.
      /// This operation can also be used to re-establish a registation of a client whose client IoC data was previously deserialized.
      /// </summary>
      /// <param name="clientId">The client ID to register.</param>
      /// <param name="initTask">Optional client-specific IoC initialization task.</param>
      /// <returns>The task handling this operation.</returns>
      Task RegisterClientAsync(string clientId, Func<IComponentResolver, Task> initTask = null);

      /// <summary>
      /// Attempts to unregister the client with the specified ID.
      /// </summary>
      /// <param name="clientId">The client ID to unregister.</param>
      /// <returns>The task handling this operation.</returns>
      Task<bool> TryUnregisterClientAsync(string clientId);

      /// <summary>
      /// Resolves a service component for the specified client.
      /// </summary>
      /// <typeparam name="TComponent">The type of the component to resolve.</typeparam>
      /// <param name="clientId">The client ID to resolve the component for.</param>
      /// <returns>The resolved component.</returns>
      TComponent ResolveClientComponent<TComponent>(string clientId) where TComponent : class;
   }
}
