/*
 * Keeps a registry of file upload and download web calls keyed by id, and serves requests to
 * start, list, cancel, resolve and destroy them through message contexts. Service-wide state (the
 * registry, the configuration and the shared WebApiClient) is read and changed inside work queued
 * on _serviceStateTaskQueue, while each call's own flags and notifications go through the
 * TaskQueue of its registration. StartWebCallAsync registers a call, reserves its file stream when
 * a lock id is given, and runs the request on a background task. That task gets or builds the
 * shared client, prepares the request with cancellation, headers, progress callback and file
 * stream, then marks the call completed and publishes error and ended notifications.
 * ConfigureServiceAsync swaps the configuration and drops the client so the next call builds a
 * fresh one.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using JaldaLin.Application.WebApi;
using JaldaLin.Application.WebApi.Events;
using JaldaLin.Companion.Configuration;
using JaldaLin.Companion.Contexts;
using JaldaLin.Companion.Exceptions.FileSystem;
using JaldaLin.Companion.Exceptions.WebCalls;
using JaldaLin.Companion.MessageHandling;
using JaldaLin.Multithreading;
using JaldaLin.Services.Contracts.Companion.General.Errors;
using JaldaLin.Services.Contracts.Companion.General.Notifications;
using JaldaLin.Services.Contracts.Companion.WebCalls.Contexts;
using JaldaLin.Services.Contracts.Companion.WebCalls.Data;
using JaldaLin.Services.Contracts.Companion.WebCalls.Errors;
using JaldaLin.Services.Contracts.Companion.WebCalls.Notifications;
using JaldaLin.Services.Contracts.Companion.WebCalls.Requests;
using JaldaLin.Validations;
using JaldaLin.Validations.Metadata;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace JaldaLin.Companion.Services
{
    /// <summary>
    /// A client web call service.
    /// </summary>
    internal class WebClientService : IWebClientService
    {
        /// <summary>
        /// Registered calls by web call id. An entry stays here after the call finishes and leaves
        /// only through DestroyWebCallAsync or a failed start, so its id and file lock id stay
        /// taken until then.
        /// </summary>
        private readonly Dictionary<string, WebClientCallRegistration> _registeredWebCalls;
        /// <summary>
        /// Holder for the service configuration; its Value is set by ConfigureServiceAsync and read
        /// only when a new WebApiClient is built.
        /// </summary>
        private readonly ServiceConfiguration<WebCallServiceConfiguration> _serviceConfiguration;
        private readonly IClientFileSystemService _fileSystemService;
        private readonly IClientMessagePublisher _messagePublisher;
        /// <summary>
        /// Queue through which all work touching _registeredWebCalls, _serviceConfiguration and
        /// _activeWebApiClient is run.
        /// </summary>
        private readonly TaskQueue _serviceStateTaskQueue;
        private readonly ILogger _log;

        /// <summary>
        /// Shared client built lazily by EnsureWebApiClientPreparedUnsafe; null after construction
        /// and after each reconfiguration until the next call needs it.
        /// </summary>
        private WebApiClient _activeWebApiClient;

        /// <summary>
        /// A class constructor.
        /// </summary>
        /// <param name="fileSystemService">The local file system service.</param>
        /// <param name="log">An instance of <see cref="ILogger"/> to write logs to.</param>
        /// <param name="messagePublisher">An instance of <see cref="IClientMessagePublisher"/> used to publish notifications.</param>
        public WebClientService(
            IClientFileSystemService fileSystemService,
            ILogger<IWebClientService> log,
            IClientMessagePublisher messagePublisher)
        {
            // All three arguments are checked before any field is assigned, so a null argument
            // leaves no partly built instance behind.
            Requires.NotNull(fileSystemService, nameof(fileSystemService));
            Requires.NotNull(messagePublisher, nameof(messagePublisher));
            Requires.NotNull(log, nameof(log));

            _log = log;

            _serviceStateTaskQueue = new TaskQueue();
            _serviceConfiguration = new ServiceConfiguration<WebCallServiceConfiguration>();
            _registeredWebCalls = new Dictionary<string, WebClientCallRegistration>();
            _fileSystemService = fileSystemService;
            _messagePublisher = messagePublisher;
        }

        /// <summary>
        /// Configures the web call service.
        /// </summary>
        /// <param name="request">The request context.</param>
        /// <returns>The response context.</returns>
        /// <see cref="IWebClientService"/>
        public async Task<IReadOnlyMessageContext<WebCallServiceConfiguredNotificationMessage>> ConfigureServiceAsync(
            IReadOnlyMessageContext<WebCallConfigureServiceRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));

            return await _serviceStateTaskQueue.QueueTask(
                () =>
                {
                    // The new configuration only affects clients built from now on; a client
                    // already handed to a running call keeps its old settings.
                    _serviceConfiguration.Value = request.Message.ServiceConfiguration;
                    var response = request.CloneFor(new WebCallServiceConfiguredNotificationMessage()
                    {
                        ServiceConfiguration = request.Message.ServiceConfiguration,
                    });

                    // The old client and a snapshot of the tasks of calls that have one are
                    // captured together, in the same queued work that clears the field.
                    var previousWebApiClient = _activeWebApiClient;
                    var runningWebCallTasks = _registeredWebCalls.Values
                        .Where(webCall => webCall.WebCallTask != null)
                        .Select(webCall => webCall.WebCallTask)
                        .ToArray();
                    // The continuation is not awaited, so the response returns at once. It runs
                    // however the tasks end, and with an empty array WhenAll is already complete,
                    // so the old client is disposed right away when no call has a task.
                    Task.WhenAll(runningWebCallTasks).ContinueWith(_ => previousWebApiClient?.Dispose());
                    // Clearing the field makes the next EnsureWebApiClientPreparedUnsafe build a
                    // client from the new configuration.
                    _activeWebApiClient = null;

                    return response;
                });
        }

        /// <summary>
        /// Lists the web calls.
        /// </summary>
        /// <param name="request">The request context.</param>
        /// <returns>The response context.</returns>
        /// <see cref="IWebClientService"/>
        public async Task<IReadOnlyMessageContext<WebCallListedNotificationMessage>> ListWebCallsAsync(
            IReadOnlyMessageContext<WebCallListRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));

            return await _serviceStateTaskQueue.QueueTask(
                () =>
                {
                    // The ids are copied inside the queued work, so the response is a snapshot
                    // that later starts or destroys do not change; completed calls that are not
                    // yet destroyed are listed too.
                    var webCallIds = _registeredWebCalls.Keys.ToArray();

                    var response = request.CloneFor(new WebCallListedNotificationMessage()
                    {
                        WebCallIds = webCallIds,
                    });

                    return response;
                });
        }

        /// <summary>
        /// Cancels a web call.
        /// </summary>
        /// <param name="request">The request context.</param>
        /// <returns>The response context.</returns>
        /// <see cref="IWebClientService"/>
        public async Task<IReadOnlyMessageContext<WebCallCancelledNotificationMessage>> CancelWebCallAsync(
            IReadOnlyMessageContext<WebCallCancelRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));

            var webCallId = request.GetContext<WebCallIdentityMessageContext>().WebCallId;
            Requires.NotNullOrEmpty(webCallId, nameof(webCallId));

            // The lookup goes through the service queue, and the state check and cancel then run
            // on the call's own queue, so they are ordered with the completion work that sets
            // IsCompleted.
            var webCallRegistration = await GetWebCallRegistrationAsync(webCallId);

            try
            {
                await webCallRegistration.TaskQueue.QueueTask(() =>
                {
                    // A call with no task, one that has already finished, and one already
                    // cancelled are all refused, so cancelling twice raises an invalid state error
                    // the second time.
                    if (webCallRegistration.WebCallTask == null ||
                        webCallRegistration.IsCompleted ||
                        webCallRegistration.IsCancelled)
                    {
                        throw new JaldaLinCompanionWebCallInvalidStateException("The state of the web call is incompatible with the cancellation request.");
                    }

                    webCallRegistration.Cancel();
                });

                // WhenAny with a single task waits for it to finish without rethrowing its
                // failure, so the cancelled response is only sent once the call task has ended.
                await Task.WhenAny(webCallRegistration.WebCallTask);

                return request.CloneFor(new WebCallCancelledNotificationMessage());
            }
            catch (ObjectDisposedException)
            {
                // An ObjectDisposedException here, raised by the disposed registration or its
                // queue, is reported as the call no longer being available.
                throw new JaldaLinCompanionWebCallInvalidStateException("The web call is no longer available.");
            }
        }

        /// <summary>
        /// Destroys a web call.
        /// </summary>
        /// <param name="request">The request context.</param>
        /// <returns>The response context.</returns>
        /// <see cref="IWebClientService"/>
        public async Task<IReadOnlyMessageContext<WebCallDestroyedNotificationMessage>> DestroyWebCallAsync(
            IReadOnlyMessageContext<WebCallDestroyRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));

            var webCallId = request.GetContext<WebCallIdentityMessageContext>().WebCallId;
            Requires.NotNullOrEmpty(webCallId, nameof(webCallId));

            return await _serviceStateTaskQueue.QueueTask(
                () =>
                {
                    // Lookup and removal happen in the same queued work on the service queue, so
                    // the registration cannot be looked up there between being disposed and being
                    // removed.
                    var webCallRegistration = GetWebCallRegistrationUnsafe(webCallId);
                    // A call whose task is still running is refused; a call that finished, failed
                    // or was cancelled and has completed can be destroyed.
                    if (webCallRegistration.WebCallTask != null && !webCallRegistration.IsCompleted)
                    {
                        throw new JaldaLinCompanionWebCallInvalidStateException("The state of the web call is incompatible with the destroy request.");
                    }

                    webCallRegistration.Dispose();
                    // Removing the entry frees both the id and the file lock id for a later
                    // StartWebCallAsync.
                    _registeredWebCalls.Remove(webCallId);
                    return request.CloneFor(new WebCallDestroyedNotificationMessage());
                });
        }

        /// <summary>
        /// Resolves an active web call from the companion serviceChannel.
        /// </summary>
        /// <param name="request">The request context.</param>
        /// <returns>The response context.</returns>
        /// <see cref="IWebClientService"/>
        public async Task<IReadOnlyMessageContext<WebCallResolvedNotificationMessage>> ResolveWebCallAsync(
            IReadOnlyMessageContext<WebCallResolveRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));

            var webCallId = request.GetContext<WebCallIdentityMessageContext>().WebCallId;
            Requires.NotNullOrEmpty(webCallId, nameof(webCallId));

            var webCallRegistration = await GetWebCallRegistrationAsync(webCallId);

            try
            {
                // The response carries the configuration the call was started with, so a client
                // that attaches later can rebuild what the call does.
                var resolveResponse = request.CloneFor(new WebCallResolvedNotificationMessage()
                {
                    CallConfiguration = webCallRegistration.WebCallConfiguration,
                });

                var responseProcessingMessageContext = resolveResponse.GetContext<ProcessingStageMessageContext>();
                // This work is queued without being awaited, so the resolve response returns
                // first. Once the response has been dispatched to the browser, a call that has
                // already completed has its error and ended notifications sent again, so they
                // arrive after the resolve response. A call still running gets them later from the
                // completion work queued in StartWebCallAsync.
                webCallRegistration.TaskQueue.QueueTask(async () =>
                {
                    await responseProcessingMessageContext.DispatchedToBrowserTaskSource.Task;
                    if (webCallRegistration.IsCompleted)
                    {
                        await NotifyCompletionUnsafeAsync(webCallRegistration);
                    }
                });

                return resolveResponse;
            }
            catch (ObjectDisposedException)
            {
                throw new JaldaLinCompanionWebCallInvalidStateException("The web call is no longer available.");
            }
        }

        /// <summary>
        /// Starts a specified web call.
        /// </summary>
        /// <param name="request">The web call start request.</param>
        /// <returns>The response context object.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="request"/> is null.</exception>
        /// <see cref="IWebClientService"/>
        public async Task<IReadOnlyMessageContext<WebCallStartedNotificationMessage>> StartWebCallAsync(
            IReadOnlyMessageContext<WebCallStartRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            Requires.NotNull(request.Message, nameof(request.Message));
            Requires.NotNull(request.Message.CallConfiguration, nameof(request.Message.CallConfiguration));

            var webCallId = request.GetContext<WebCallIdentityMessageContext>().WebCallId;
            Requires.NotNullOrEmpty(webCallId, nameof(webCallId));

            return await _serviceStateTaskQueue.QueueTask(
                async () =>
                {
                    // The duplicate checks, the registration and the file lock request all run in
                    // one piece of work on the service queue.
                    var webCallConfiguration = request.Message.CallConfiguration;
                    var fileLockId = webCallConfiguration.FileLockTokenId;

                    if (_registeredWebCalls.ContainsKey(webCallId))
                    {
                        throw new JaldaLinCompanionWebCallInvalidStateException("A web call with the same id is already in progress.");
                    }

                    // Only one registered call may hold a given file lock token id. Completed
                    // calls that have not been destroyed still count, so a second upload to the
                    // same file is refused until the first is destroyed.
                    if (fileLockId != null && _registeredWebCalls.Values.Any(webCall =>
                        webCall.WebCallConfiguration?.FileLockTokenId == fileLockId))
                    {
                        throw new JaldaLinCompanionWebCallInvalidStateException("The file is already used in an upload/download operation.");
                    }

                    var webCallRegistration = new WebClientCallRegistration(
                        webCallId,
                        request,
                        webCallConfiguration);

                    try
                    {
                        // The entry is added before the lock is awaited, so the catch below can
                        // undo both the entry and the registration if reserving the file stream
                        // fails.
                        _registeredWebCalls.Add(webCallId, webCallRegistration);

                        if (fileLockId != null)
                        {
                            webCallRegistration.FileStreamLockToken = await _fileSystemService.GetFileStreamLockAsync(fileLockId);
                        }

                        // Task.Run moves the request off the service queue, so this method
                        // responds as soon as the call has started, not when it ends.
                        webCallRegistration.WebCallTask = Task.Run(async () =>
                        {
                            try
                            {
                                await ExecuteWebCallAsyncUnsafe(webCallRegistration);
                            }
                            catch (Exception error)
                            {
                                // Failures are stored rather than rethrown, so WebCallTask itself
                                // does not fault from the request. The error is then reported by
                                // NotifyCompletionUnsafeAsync.
                                webCallRegistration.Error = error;
                            }
                            finally
                            {
                                // Mark the call as completed and notify of the state change.
                                await webCallRegistration.TaskQueue.QueueTask(async () =>
                                {
                                    webCallRegistration.IsCompleted = true;
                                    await NotifyCompletionUnsafeAsync(webCallRegistration);
                                });
                            }
                        });
                    }
                    catch
                    {
                        // Undo in reverse order: the id becomes free again and any file stream
                        // lock held by the registration is released through its Dispose.
                        _registeredWebCalls.Remove(webCallId);
                        webCallRegistration.Dispose();
                        throw;
                    }

                    // The started response echoes the configuration that was registered.
                    return request.CloneFor(new WebCallStartedNotificationMessage()
                    {
                        CallConfiguration = webCallConfiguration,
                    });
                });
        }

        /// <summary>
        /// Releases any resources held by the current web call instance.
        /// </summary>
        /// <see cref="IWebClientService"/>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases any resources held by the current web call service instance.
        /// </summary>
        /// <param name="disposing"><code>True</code> if disposing is actually taking place, <code>False</code> if being called from a finalizer instead.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The queue, the shared client and every registration are disposed, but running
                // call tasks are not awaited and the registry is not emptied.
                _serviceStateTaskQueue.Dispose();
                _activeWebApiClient?.Dispose();

                foreach (var webCallRegistration in _registeredWebCalls.Values)
                {
                    webCallRegistration.Dispose();
                }
            }
        }

        private async Task NotifyProgressReportUnsafeAsync(
            WebClientCallRegistration webCallRegistration,
            WebApiClientRequestProgressReport progressReport)
        {
            try
            {
                // Progress is sent out of band on the start request's context, so the browser can
                // match it to the call that was started.
                await _messagePublisher.SendMessageAsync(
                    webCallRegistration.StartCallRequest.OutOfBandCloneFor(new WebCallProgressNotificationMessage()
                    {
                        ProgressPercentage = progressReport.Progress,
                    }));
            }
            catch (Exception notificationPublishError)
            {
                // A failed progress delivery is only logged, so the transfer itself goes on.
                _log.LogError(notificationPublishError, "A web call failed to deliver a progress notification");
            }
        }

        private async Task NotifyCompletionUnsafeAsync(WebClientCallRegistration webCall)
        {
            try
            {
                // IsCompleted is copied so a cancellation can force the ended notification without
                // changing the registration's flag.
                var webCallIsCompleted = webCall.IsCompleted;

                if (webCall.Error != null)
                {
                    Error error;
                    // TaskCanceledException derives from OperationCanceledException, so a request
                    // cut off by the per-call timeout is also reported as a WebCallCancelledError,
                    // followed by the ended notification. For example, an error other than a
                    // cancellation, with IsCompleted true, sends the mapped error and then the
                    // ended notification, while no error and IsCompleted false sends nothing.
                    if (webCall.Error is OperationCanceledException)
                    {
                        webCallIsCompleted = true;
                        error =
                            new WebCallCancelledError();
                    }
                    else
                    {
                        error = GlobalExceptionMapper.ToCompanionError(webCall.Error);
                    }

                    await _messagePublisher.SendMessageAsync(
                        webCall.StartCallRequest.OutOfBandCloneFor(new ErrorNotificationMessage()
                        {
                            Error = error,
                        }));
                }

                if (webCallIsCompleted)
                {
                    await _messagePublisher.SendMessageAsync(
                        webCall.StartCallRequest.OutOfBandCloneFor(new WebCallEndedNotificationMessage()));
                }
            }
            catch (Exception deliveryError)
            {
                // Delivery failures are logged and swallowed, so the completion work queued in
                // StartWebCallAsync never fails because of publishing.
                _log.LogError(deliveryError, "A file upload failed to deliver a file upload completion notification");
            }
        }

        private async Task ExecuteWebCallAsyncUnsafe(WebClientCallRegistration webCall)
        {
            // With RequestTimeoutSeconds set to 30, the timeout source cancels itself 30 seconds
            // after the call starts; with no value it never cancels on its own. Both sources are
            // disposed when the request ends.
            using (var requestTimeoutCancellationTokenSource =
                webCall.WebCallConfiguration.RequestTimeoutSeconds.HasValue ?
                    new CancellationTokenSource(TimeSpan.FromSeconds(webCall.WebCallConfiguration.RequestTimeoutSeconds.Value)) :
                    new CancellationTokenSource())
            using (var requestCancellationTokenSource =
                    CancellationTokenSource.CreateLinkedTokenSource(
                        webCall.DisposeCancellationToken, requestTimeoutCancellationTokenSource.Token))
            {
                await ExecuteWebCallAsyncUnsafe(
                    new Uri(webCall.WebCallConfiguration.CallUri),
                    webCall.WebCallConfiguration.CallType,
                    async progressReport =>
                    {
                        // Each progress report is queued on the call's own queue, so it is ordered
                        // after the completion flag and any cancel. The request waits for the
                        // notification before going on.
                        var notificationTask = webCall.TaskQueue.QueueTask(
                            async () => { await NotifyProgressReportUnsafeAsync(webCall, progressReport); });

                        // WhenAny lets the callback wait for the notification without rethrowing
                        // its failure, so a disposed queue does not fail the transfer.
                        await Task.WhenAny(notificationTask);
                    },
                    webCall.FileStreamLockToken,
                    webCall.WebCallConfiguration.RequestBody,
                    webCall.WebCallConfiguration.RequestQueryStringParameters,
                    webCall.WebCallConfiguration.AdditionalCallHeaders,
                    requestCancellationTokenSource.Token);
            }

        }

        private async Task ExecuteWebCallAsyncUnsafe(
            Uri webCallUri,
            WebCallType webCallType,
            Func<WebApiClientRequestProgressReport, Task> onProgressReport,
            FileStreamReservationLockToken uploadOrDownloadFileLockToken,
            string requestBody,
            IReadOnlyDictionary<string, string> requestQueryParameters,
            IReadOnlyDictionary<string, string[]> customHeader,
            CancellationToken cancellationToken)
        {
            // Both supported call types need a reserved file stream; without one the call fails
            // before any client is built.
            if (webCallType == WebCallType.FileDownload || webCallType == WebCallType.FileUpload)
            {
                if (uploadOrDownloadFileLockToken == null)
                {
                    throw new JaldaLinCompanionFileSystemLockTokenInvalidException();
                }
            }

            // A body and a non-empty query dictionary cannot be combined; a body with an empty or
            // null dictionary is accepted.
            if (requestBody != null && requestQueryParameters != null && requestQueryParameters.Count > 0)
            {
                throw new InvalidOperationException("You cannot provide both the query parameters and the request body.");
            }


            // The shared client is read or built through the service queue, because
            // ConfigureServiceAsync may replace it at the same time.
            var webApiClient = await _serviceStateTaskQueue.QueueTask(() => EnsureWebApiClientPreparedUnsafe());

            // Getting the locked stream observes the same token, so a cancel or timeout can also
            // end the wait for the file.
            var uploadOrDownloadFileStream =
                uploadOrDownloadFileLockToken == null ?
                    null :
                    await uploadOrDownloadFileLockToken.GetResourceAsync(cancellationToken);

            OperationResult<FakeWebClientCallDto> operationResult;

            switch (webCallType)
            {
                case WebCallType.FileUpload:
                    operationResult = await webApiClient.CreateAsync(
                        FakeWebClientCallDto.SingleInstance,
                        request =>
                        PrepareRequestUnsafe(request, webCallUri, webCallType, onProgressReport, uploadOrDownloadFileStream, requestBody, customHeader, cancellationToken));
                    break;

                // A download with a body is sent through CreateAsync; without a body it goes
                // through GetAsync, and the query parameters take the place of the body.
                case WebCallType.FileDownload:
                    if (requestBody != null)
                    {
                        operationResult = await webApiClient.CreateAsync(
                            new FakeWebClientCallDto(),
                            request =>
                            PrepareRequestUnsafe(request, webCallUri, webCallType, onProgressReport, uploadOrDownloadFileStream, requestBody, customHeader, cancellationToken));
                        break;
                    }

                    operationResult = await webApiClient.GetAsync<FakeWebClientCallDto>(
                        request =>
                        PrepareRequestUnsafe(request, webCallUri, webCallType, onProgressReport, uploadOrDownloadFileStream, requestQueryParameters, customHeader, cancellationToken));
                    break;

                // Any other call type throws here; the error is stored by the start task and
                // published as an error notification.
                default:
                    throw new NotSupportedException("A web request in this configuration is not supported.");
            }

            // A response that is received but reports failure becomes an exception carrying the
            // remote errors, which is mapped for the error notification.
            if (!operationResult.Success)
            {
                throw new JaldaLinCompanionWebCallRemoteServiceException(operationResult.Errors);
            }
        }

        private WebApiClientRequestBuilder PrepareRequestUnsafe(
            WebApiClientRequestBuilder request,
            Uri webCallUri,
            WebCallType webCallType,
            Func<WebApiClientRequestProgressReport, Task> onProgressReport,
            FileStream uploadOrDownloadFileStream,
            object requestData,
            IReadOnlyDictionary<string, string[]> customHeader,
            CancellationToken cancellationToken)
        {
            // Every request gets the call's cancellation token, its full URI in place of the
            // client's base address, and the progress callback.
            request = request
                .WithCancellationToken(cancellationToken)
                .OverrideUri(webCallUri)
                .WithProgressUpdate(onProgressReport);

            // requestData is the body string or the query dictionary, depending on which request
            // the caller builds.
            if (requestData != null)
            {
                request = request.WithQuery(requestData);
            }

            // A header is added once for each of its values; for example, a header with values a
            // and b is added twice, and a header whose value array is null is skipped.
            if (customHeader != null)
            {
                foreach (var keyValuePair in customHeader)
                {
                    var headerName = keyValuePair.Key;
                    if (keyValuePair.Value != null)
                    {
                        foreach (var headerValue in keyValuePair.Value)
                        {
                            request = request.WithHeader(headerName, headerValue);
                        }
                    }
                }
            }

            switch (webCallType)
            {
                case WebCallType.FileUpload:
                    // Rewinding first makes the upload start at the beginning of the file,
                    // whatever position the shared stream was left at.
                    uploadOrDownloadFileStream.Seek(0, SeekOrigin.Begin);

                    // Only the file name part of the stream's path is sent, not its directory.
                    request = request.WithFileUpload(uploadOrDownloadFileStream, Path.GetFileName(uploadOrDownloadFileStream.Name));
                    break;

                case WebCallType.FileDownload:
                    // The factory ignores the download info the client passes and always writes
                    // into the reserved stream, rewound to its start.
                    request = request.UseFileDownloadStreamFactory(downloadFileInfo =>
                        {
                            uploadOrDownloadFileStream.Seek(0, SeekOrigin.Begin);
                            return uploadOrDownloadFileStream;
                        });
                    break;
            }

            return request;
        }

        private WebApiClient EnsureWebApiClientPreparedUnsafe()
        {
            // The configuration is only used when no client exists yet; a reused client keeps the
            // settings it was built with.
            var serviceConfiguration = _serviceConfiguration.Value;
            if (_activeWebApiClient == null)
            {
                // The API version is built with minor part 0, so WebApiVersion 2 becomes version
                // 2.0, and the user agent version string is parsed with Version.Parse.
                var webApiClientConfiguration = new WebApiClientConfiguration(new Uri(serviceConfiguration.WebApiBaseUrl), new Version(serviceConfiguration.WebApiVersion, 0))
                {
                    ApplicationName = serviceConfiguration.UserAgentApplicationName,
                    ApplicationVersion = Version.Parse(serviceConfiguration.UserAgentApplicationVersion),
                };

                if (!string.IsNullOrEmpty(serviceConfiguration.AuthenticationToken))
                {
                    // The token is stored as the password of a credential registered for the base
                    // API URL under the authentication type Bearer.
                    webApiClientConfiguration.Credentials =
                        new CredentialCache
                        {
                            {webApiClientConfiguration.BaseApiUrl, "Bearer", new NetworkCredential {Password = serviceConfiguration.AuthenticationToken}},
                        };
                }

                if (!string.IsNullOrEmpty(serviceConfiguration.AuthenticationSecret))
                {
                    webApiClientConfiguration.AuthenticationSecret = serviceConfiguration.AuthenticationSecret;
                }

                if (serviceConfiguration.RequestTimeoutSeconds.HasValue)
                {
                    // This is a client-wide timeout; each call also has its own timeout through
                    // the token built in ExecuteWebCallAsyncUnsafe.
                    webApiClientConfiguration.RequestTimeout = TimeSpan.FromSeconds(serviceConfiguration.RequestTimeoutSeconds.Value);
                }

                _activeWebApiClient = new WebApiClient(webApiClientConfiguration);
            }

            return _activeWebApiClient;
        }

        private Task<WebClientCallRegistration> GetWebCallRegistrationAsync(string webCallId)
        {
            Requires.NotNullOrEmpty(webCallId, nameof(webCallId));

            // The lookup runs on the service queue, so it is ordered with starts and destroys; an
            // unknown id faults the returned task.
            return _serviceStateTaskQueue.QueueTask(() => { return GetWebCallRegistrationUnsafe(webCallId); });
        }

        private WebClientCallRegistration GetWebCallRegistrationUnsafe(string webCallId)
        {
            Requires.NotNullOrEmpty(webCallId, nameof(webCallId));
            // GetWebCallRegistrationUnsafe reads the registry directly and is only called from
            // work already running on the service queue.
            if (!_registeredWebCalls.TryGetValue(webCallId, out var webCallRegistration))
            {
                throw new JaldaLinCompanionWebCallNotFoundException("The requested file upload could not be located");
            }

            return webCallRegistration;
        }
    }
}
