/*
 * Routes request messages to services and sends the resulting notification messages back to
 * clients, keeping one unit-of-work scope per registered client id in a concurrent dictionary.
 * Registration creates a child scope from the root scope, stores the client id in that scope's
 * context and adds the entry; unregistration removes the entry and disposes its scope.
 * ProcessMessageAsync tries the client's router first and then the global router, and turns any
 * failure into an error notification. It then gives the response a new message id and passes it to
 * PublishMessageAsync, which sends it to one client or to all of them. Subscribers see each stage
 * through async events, and Dispose cancels the token those events and background runs share, then
 * disposes every client scope.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using JaldaLin.Application.Ioc;
using JaldaLin.Companion.Contexts;
using JaldaLin.Companion.MessageHandling.EventArgs;
using JaldaLin.Ioc;
using JaldaLin.Multithreading;
using JaldaLin.Services.Contracts.Companion.General;
using JaldaLin.Services.Contracts.Companion.General.Contexts;
using JaldaLin.Services.Contracts.Companion.General.Errors;
using JaldaLin.Services.Contracts.Companion.General.Notifications;
using JaldaLin.Services.Contracts.Companion.General.Requests;
using JaldaLin.Validations;
using Microsoft.Extensions.Logging;

namespace JaldaLin.Companion.MessageHandling
{
    /// <summary>
    ///     Represents a dispatcher for global messages.
    /// </summary>
    internal class GlobalMessageDispatcher : IGlobalMessageDispatcher
    {
        /// <summary>
        ///     A collection of clients identified by their IDs.
        /// </summary>
        private readonly ConcurrentDictionary<string, ClientInfo> _clientInfos;

        /// <summary>
        ///     A cancellation token source used for disposing this object.
        /// </summary>
        private readonly CancellationTokenSource _disposeCancellationTokenSource;

        /// <summary>
        ///     A weak event handler for <see cref="MessageDispatcherProcessingEventArgs" />.
        /// </summary>
        private readonly WeakEventHandler<MessageDispatcherProcessingEventArgs> _requestProcessingEventHandler;

        /// <summary>
        ///     A weak event handler for <see cref="MessageDispatcherProcessedEventArgs" />.
        /// </summary>
        private readonly WeakEventHandler<MessageDispatcherProcessedEventArgs> _requestProcessedEventHandler;

        /// <summary>
        ///     A weak event handler for <see cref="MessageDispatcherPublishedEventArgs" />.
        /// </summary>
        private readonly WeakEventHandler<MessageDispatcherPublishedEventArgs> _messagePublishedEventHandler;

        /// <summary>
        ///     A weak event handler for <see cref="MessageDispatcherClientRegistrationEventArgs" /> raised for a client being
        ///     registered.
        /// </summary>
        private readonly WeakEventHandler<MessageDispatcherClientRegistrationEventArgs> _clientRegisteredEventHandler;

        /// <summary>
        ///     A weak event handler for <see cref="MessageDispatcherClientRegistrationEventArgs" /> raised for a client being
        ///     unregistered.
        /// </summary>
        private readonly WeakEventHandler<MessageDispatcherClientRegistrationEventArgs> _clientUnregisteredEventHandler;

        /// <summary>
        ///     A logger.
        /// </summary>
        private readonly ILogger<IGlobalMessageDispatcher> _logger;

        /// <summary>
        ///     A message service router that contains all services available on the host.
        /// </summary>
        private readonly Lazy<IGlobalMessageServiceRouter> _globalMessageServiceRouter;

        /// <summary>
        ///     An initial unit of work scope that contains services that life as long as the host itself.
        /// </summary>
        private readonly IUnitOfWorkScope _rootScope;

        /// <summary>
        ///     Initializes a new instance of the <see cref="GlobalMessageDispatcher" /> class.
        /// </summary>
        /// <param name="logger">
        ///     A logger.
        /// </param>
        /// <param name="globalMessageServiceRouter">
        ///     A message service router that contains all services available on the host.
        /// </param>
        /// <param name="rootScope">
        ///     An initial unit of work scope that contains services that life as long as the host itself.
        /// </param>
        public GlobalMessageDispatcher(ILogger<IGlobalMessageDispatcher> logger,
            Lazy<IGlobalMessageServiceRouter> globalMessageServiceRouter, IUnitOfWorkScope rootScope)
        {
            Requires.NotNull(logger, nameof(logger));
            Requires.NotNull(rootScope, nameof(rootScope));
            Requires.NotNull(globalMessageServiceRouter, nameof(globalMessageServiceRouter));

            // The router is held as a Lazy and only its Value is read, inside ProcessMessageAsync,
            // so building the dispatcher does not build the router.
            _logger = logger;
            _rootScope = rootScope;
            // This one token is passed to every Task.Run and event firing below; once Dispose
            // cancels it, Task.Run calls given this token do not start their work.
            _disposeCancellationTokenSource = new CancellationTokenSource();
            _globalMessageServiceRouter = globalMessageServiceRouter;
            // Uses the default string comparer, which is ordinal, so ids that differ only in case
            // are separate clients.
            _clientInfos = new ConcurrentDictionary<string, ClientInfo>();
            _requestProcessedEventHandler = new WeakEventHandler<MessageDispatcherProcessedEventArgs>();
            _requestProcessingEventHandler = new WeakEventHandler<MessageDispatcherProcessingEventArgs>();
            _messagePublishedEventHandler = new WeakEventHandler<MessageDispatcherPublishedEventArgs>();
            _clientRegisteredEventHandler = new WeakEventHandler<MessageDispatcherClientRegistrationEventArgs>();
            _clientUnregisteredEventHandler = new WeakEventHandler<MessageDispatcherClientRegistrationEventArgs>();
        }

        /// <inheritdoc />
        public event Func<object, MessageDispatcherProcessingEventArgs, CancellationToken, Task> MessageProcessing
        {
            // Each event stores its subscribers in its own WeakEventHandler field, and the
            // dispatcher raises them with FireAsync, passing itself as the sender.
            add => _requestProcessingEventHandler.AddHandler(value);
            remove => _requestProcessingEventHandler.RemoveHandler(value);
        }

        /// <inheritdoc />
        public event Func<object, MessageDispatcherProcessedEventArgs, CancellationToken, Task> MessageProcessed
        {
            add => _requestProcessedEventHandler.AddHandler(value);
            remove => _requestProcessedEventHandler.RemoveHandler(value);
        }

        /// <inheritdoc />
        public event Func<object, MessageDispatcherPublishedEventArgs, CancellationToken, Task> MessagePublished
        {
            add => _messagePublishedEventHandler.AddHandler(value);
            remove => _messagePublishedEventHandler.RemoveHandler(value);
        }

        /// <inheritdoc />
        public event Func<object, MessageDispatcherClientRegistrationEventArgs, CancellationToken, Task>
            ClientRegistered
        {
            add => _clientRegisteredEventHandler.AddHandler(value);
            remove => _clientRegisteredEventHandler.RemoveHandler(value);
        }

        /// <inheritdoc />
        public event Func<object, MessageDispatcherClientRegistrationEventArgs, CancellationToken, Task>
            ClientUnregistered
        {
            add => _clientUnregisteredEventHandler.AddHandler(value);
            remove => _clientUnregisteredEventHandler.RemoveHandler(value);
        }

        /// <inheritdoc />
        public async Task RegisterClientAsync(string clientId, Func<IComponentResolver, Task> initTask = null)
        {
            // An empty id is rejected here as well as a null one.
            Requires.NotNullOrEmpty(clientId, nameof(clientId));

            _logger.LogDebug($"Adding '{clientId}' to the list of loaded clients.");

            await Task.Run(
                    async () =>
                    {
                        // Re-registering an id first removes and disposes the old scope and raises
                        // ClientUnregistered, so one id never maps to two scopes; registering "a"
                        // twice raises Registered, then Unregistered, then Registered.
                        await TryUnregisterClientAsync(clientId);

                        // Each client gets its own unit of work from the root scope, and the
                        // context resolved from it is stamped with the id, so services resolved in
                        // that scope can read which client they serve.
                        var clientScope = _rootScope.CreateUnitOfWork();
                        var clientContext = clientScope.Resolve<AssignableClientContext>();
                        clientContext.ClientId = clientId;
                        // TryAdd fails only if a concurrent registration for the same id added its
                        // entry after the removal above; the fresh scope is then disposed and the
                        // whole registration is retried.
                        if (_clientInfos.TryAdd(clientId, new ClientInfo(clientId, clientScope)))
                        {
                            // initTask runs after the entry is stored, so the client can already
                            // be resolved during initialization; if initTask throws, the entry
                            // stays and ClientRegistered is not raised.
                            if (initTask != null)
                            {
                                await initTask(clientScope);
                            }

                            await _clientRegisteredEventHandler.FireAsync(this,
                                new MessageDispatcherClientRegistrationEventArgs(clientId),
                                _disposeCancellationTokenSource.Token);
                        }
                        else
                        {
                            clientScope.Dispose();

                            // The retry starts by unregistering the competing entry, so the last
                            // registration to get through wins.
                            await RegisterClientAsync(clientId, initTask);
                        }
                    },
                    _disposeCancellationTokenSource.Token
                )
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<bool> TryUnregisterClientAsync(string clientId)
        {
            Requires.NotNullOrEmpty(clientId, nameof(clientId));

            _logger.LogDebug($"Removing '{clientId}' from the list of loaded clients.");

            var result = await Task
                .Run(async () =>
                    {
                        var unregistered = false;
                        // TryRemove is atomic, so among concurrent calls for the same id only one
                        // disposes the scope, raises the event and returns true; the others return
                        // false.
                        if (_clientInfos.TryRemove(clientId, out var info))
                        {
                            unregistered = true;
                            // The scope is disposed and the entry removed before
                            // ClientUnregistered handlers run, so they can no longer resolve this
                            // client's components through the dispatcher.
                            info.Dispose();

                            await _clientUnregisteredEventHandler.FireAsync(this,
                                new MessageDispatcherClientRegistrationEventArgs(clientId),
                                _disposeCancellationTokenSource.Token);
                        }

                        return unregistered;
                    },
                    _disposeCancellationTokenSource.Token
                )
                .ConfigureAwait(false);
            return result;
        }

        /// <inheritdoc />
        public TComponent ResolveClientComponent<TComponent>(string clientId) where TComponent : class
        {
            // Only null is rejected here; an id that is not registered fails with
            // ArgumentException below.
            Requires.NotNull(clientId, nameof(clientId));

            if (!_clientInfos.TryGetValue(clientId, out var info))
            {
                throw new ArgumentException($"Client '{clientId}' is not registered.");
            }

            // This is true when TComponent is IUnitOfWorkScope or a type it derives from, such as
            // object, so those requests return the client scope itself instead of resolving from
            // it.
            if (typeof(TComponent).IsAssignableFrom(typeof(IUnitOfWorkScope)))
            {
                return (TComponent) info.ClientScope;
            }
            
            return info.ClientScope.Resolve<TComponent>();
        }

        /// <inheritdoc />
        public async Task ProcessMessageAsync(
            IReadOnlyMessageContext<RequestMessage> messageContext)
        {
            Requires.NotNull(messageContext, nameof(messageContext));

            IReadOnlyMessageContext<NotificationMessage> responseContext = null;
            // Under a synchronization context, the whole call is re-run on a thread-pool thread
            // and this invocation ends; the inner call then skips this branch.
            if (SynchronizationContext.Current != null)
            {
                // We need to continue on a ThreadPool thread to prevent deadlocks
                await Task.Run(async () => { await ProcessMessageAsync(messageContext); }).ConfigureAwait(false);
                return;
            }

            // Yielding returns control to the caller before any routing work runs, so the caller
            // gets an incomplete Task back instead of waiting through the synchronous part.
            await Task.Yield();

            ProcessingStageMessageContext requestProcessingStageContext = null;

            try
            {
                if (!(messageContext.Message is INonLoggableMessage))
                {
                    _logger.LogDebug($"The global message dispatcher is about to handle message {messageContext}.");
                }

                // Assigned inside try so the catch can signal its task source; if this lookup
                // itself throws, the variable stays null and the catch skips signalling.
                requestProcessingStageContext = messageContext.GetContext<ProcessingStageMessageContext>();
                // The identity lookup happens inside the try block, so a failure in it becomes an
                // error notification.
                _ = messageContext.GetContext<IdentityMessageContext>();
                // The client id context is optional; without it the client router step is skipped.
                var clientContext = messageContext.HasContext<ClientIdMessageContext>()
                    ? messageContext.GetContext<ClientIdMessageContext>()
                    : null;

                // Processing subscribers run before routing, so an exception from a handler stops
                // routing and turns into an error notification.
                await _requestProcessingEventHandler.FireAsync(this,
                    new MessageDispatcherProcessingEventArgs(messageContext),
                    _disposeCancellationTokenSource.Token);

                // An id that names no registered client is not an error here: the client router is
                // skipped and the global router is tried.
                if (clientContext != null && _clientInfos.TryGetValue(clientContext.ClientId, out var info))
                {
                    var clientRouter =
                        info.ClientScope.Resolve<IClientMessageServiceRouter>();
                    responseContext = await clientRouter.TryProcessMessageAsync(messageContext);
                }

                // A null response means the client router did not handle the message, so it falls
                // back to the host-wide router.
                if (responseContext == null)
                {
                    responseContext = await _globalMessageServiceRouter.Value.TryHandleMessageAsync(messageContext);
                }

                if (responseContext == null)
                {
                    // Reached only when both routers returned null.
                    throw new InvalidOperationException(
                        $"There are no services that can process message {messageContext} or no client context was set.");
                }

                // Marks that the host accepted the request; TrySetResult leaves an already
                // completed source unchanged instead of throwing.
                requestProcessingStageContext.DispatchedToHostTaskSource.TrySetResult(true);
            }
            catch (Exception e)
            {
                _logger.LogError(e,
                    $"The global message dispatcher failed to handle message {messageContext}.");

                // Cancellation cancels the host-dispatch task, while any other exception faults it
                // with that exception.
                if (e is OperationCanceledException)
                {
                    requestProcessingStageContext?.DispatchedToHostTaskSource.TrySetCanceled();
                }
                else
                {
                    requestProcessingStageContext?.DispatchedToHostTaskSource.TrySetException(e);
                }

                // The failure becomes an error notification response, so routing errors reach the
                // sender as a message and do not escape this method.
                var error = GlobalExceptionMapper.ToCompanionError(e);
                responseContext = messageContext.CloneFor(new ErrorNotificationMessage {Error = error});
            }

            // Every response, successful or error, gets a new id of 32 hex digits (GUID format
            // "N", no hyphens), and its correlation id is the MessageId held by the response
            // context's identity before this clone.
            var identityMessageContext = responseContext.GetContext<IdentityMessageContext>();
            responseContext = responseContext.CloneFor(responseContext.Message,
                new IdentityMessageContext
                {
                    MessageId = Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture),
                    CorrelationMessageId = identityMessageContext.MessageId
                });

            // Failures of processed subscribers are only logged, so the response is still
            // published.
            try
            {
                await _requestProcessedEventHandler.FireAsync(this,
                    new MessageDispatcherProcessedEventArgs(messageContext, responseContext),
                    _disposeCancellationTokenSource.Token);
            }
            catch (Exception e)
            {
                _logger.LogError(e,
                    $"The global message dispatcher failed to inform subscribers about a request ending processing.");
            }

            // Exceptions from publishing are not caught here and propagate to the caller of
            // ProcessMessageAsync.
            await PublishMessageAsync(responseContext);
        }

        /// <inheritdoc />
        public async Task PublishMessageAsync(
            IReadOnlyMessageContext<NotificationMessage> messageContext)
        {
            Requires.NotNull(messageContext, nameof(messageContext));

            ProcessingStageMessageContext requestProcessingStageContext = null;
            // Same thread-pool hand-off as in ProcessMessageAsync; the inner call runs without a
            // synchronization context and carries out the publish.
            if (SynchronizationContext.Current != null)
            {
                // Publishing continues on a ThreadPool thread to prevent deadlocks
                await Task.Run(async () => { await PublishMessageAsync(messageContext); }).ConfigureAwait(false);
                return;
            }

            await Task.Yield();

            try
            {
                if (!(messageContext.Message is INonLoggableMessage))
                {
                    _logger.LogDebug($"The global message dispatcher is about to publish message {messageContext}.");
                }

                // A missing identity context throws here, which is logged, signalled on the
                // browser task source if one was found, and rethrown.
                _ = messageContext.GetContext<IdentityMessageContext>();
                requestProcessingStageContext = messageContext.GetContext<ProcessingStageMessageContext>();
                var clientContext = messageContext.HasContext<ClientIdMessageContext>()
                    ? messageContext.GetContext<ClientIdMessageContext>()
                    : null;

                // With a client id the message goes only to that client; without one it is
                // broadcast to every registered client.
                if (clientContext != null)
                {
                    // Unlike processing, a target id that is not registered is an error and
                    // nothing is sent.
                    if (!_clientInfos.TryGetValue(clientContext.ClientId, out var info))
                    {
                        throw new InvalidOperationException(
                            $"A message was attempted to be sent to the unregistered client '{clientContext.ClientId}' ({messageContext}).");
                    }

                    var clientPublisher =
                        info.ClientScope.Resolve<IClientMessagePublisher>();
                    await clientPublisher.SendMessageAsync(messageContext, true);
                }
                else
                {
                    // Values is a snapshot, so clients registered during the loop are not sent
                    // this message; sends run one after another, and the first failing send stops
                    // the rest.
                    foreach (var info in _clientInfos.Values)
                    {
                        var clientPublisher = info.ClientScope.Resolve<IClientMessagePublisher>();
                        await clientPublisher.SendMessageAsync(messageContext, true);
                    }
                }

                await _messagePublishedEventHandler.FireAsync(this,
                    new MessageDispatcherPublishedEventArgs(messageContext),
                    _disposeCancellationTokenSource.Token);

                // The browser-dispatch task completes only after every send and the published
                // event have finished.
                requestProcessingStageContext?.DispatchedToBrowserTaskSource.TrySetResult(true);
            }
            catch (Exception e)
            {
                _logger.LogError(e,
                    $"The global message dispatcher failed to publish message {messageContext}.");
                if (e is OperationCanceledException)
                {
                    requestProcessingStageContext?.DispatchedToBrowserTaskSource.TrySetCanceled();
                }
                else
                {
                    requestProcessingStageContext?.DispatchedToBrowserTaskSource.TrySetException(e);
                }
                // After logging and signalling, the original exception is rethrown to the caller.
                throw;
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // The finalizer is suppressed because managed cleanup has already run in
            // Dispose(true).
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Releases the resources held by this dispatcher and its registered clients.
        /// </summary>
        /// <param name="disposing">
        ///     <see langword="true" /> to release managed resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Cancelling first lets in-flight registrations and event firings observe
                // cancellation before the client scopes they use are disposed.
                _disposeCancellationTokenSource.Cancel();

                foreach (var clientInfo in _clientInfos.Values)
                {
                    clientInfo.Dispose();
                }
                // Clearing after disposing means later lookups find no client instead of a
                // disposed scope.
                _clientInfos.Clear();

                // The token source is disposed last because cancelling and the loop above come
                // before it.
                _disposeCancellationTokenSource.Dispose();
            }
        }

        /// <summary>
        ///     Describes a client for the <see cref="GlobalMessageDispatcher" />.
        /// </summary>
        private sealed class ClientInfo : IDisposable
        {
            /// <summary>
            ///     Initializes a new instance of the <see cref="ClientInfo" /> class.
            /// </summary>
            /// <param name="clientId">
            ///     A client identifier.
            /// </param>
            /// <param name="clientScope">
            ///     A unit of work scope for the client.
            /// </param>
            public ClientInfo(string clientId, IUnitOfWorkScope clientScope)
            {
                ClientId = clientId;
                ClientScope = clientScope;
            }

            /// <summary>
            ///     Gets the client identifier.
            /// </summary>
            public string ClientId { get; }

            /// <summary>
            ///     Gets the a unit of work scope for the client.
            /// </summary>
            public IUnitOfWorkScope ClientScope { get; }

            /// <inheritdoc />
            public void Dispose()
            {
                // ClientInfo owns its scope, so disposing the entry disposes everything resolved
                // in that client's unit of work.
                ClientScope.Dispose();
            }
        }
    }
}
