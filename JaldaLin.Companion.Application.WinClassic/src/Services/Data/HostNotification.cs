/*
 * Tracks one toast notification on the host side, from waiting in line through being shown to
 * being clicked, closed or cancelled, and publishes the matching notification messages. Apart from
 * an early disposed check, each state read and change runs inside a delegate handed to one
 * TaskQueue. Checks therefore see the state at the time the delegate runs, not at call time. The
 * _isClosedOrCancelled flag is the shared end state: the click, close and cancel paths each set
 * it, and only a delegate that finds it clear acts. Disposal sets it too and disposes the queue,
 * and every public method catches the resulting exceptions.
 */
using System;
using System.Threading.Tasks;
using JaldaLin.Companion.MessageHandling;
using JaldaLin.Multithreading;
using JaldaLin.Services.Contracts.Companion.General.Notifications;
using JaldaLin.Services.Contracts.Companion.ToastNotifications.Data;
using JaldaLin.Services.Contracts.Companion.ToastNotifications.Notifications;
using JaldaLin.Services.Contracts.Companion.ToastNotifications.Requests;
using JaldaLin.Validations;
using Microsoft.Extensions.Logging;

namespace JaldaLin.Companion.Application.WinClassic.Services.Data
{
    internal class HostNotification : IDisposable
    {
        /// <summary>
        /// The create request this notification came from. Its configuration is handed out while
        /// the notification is live, and each outgoing message is cloned from it through
        /// OutOfBandCloneFor.
        /// </summary>
        private readonly IReadOnlyMessageContext<ToastNotificationCreateRequestMessage> _initMessageRequest;
        private readonly IGlobalMessageDispatcher _messagePublisher;
        private readonly ILogger _logger;
        private readonly TaskQueue _serializedEventTaskQueue;
        private bool _isDisposed;
        /// <summary>
        /// Set by a click, a close, a cancel or disposal, and never cleared. Once set, no further
        /// messages are sent and configuration lookups return null.
        /// </summary>
        private bool _isClosedOrCancelled;

        /// <summary>
        /// The notificationId must be non-empty, but clientId may be null, which
        /// GlobalHostNotificationService passes when the request has no client id context.
        /// </summary>
        public HostNotification(string notificationId, string clientId, IReadOnlyMessageContext<ToastNotificationCreateRequestMessage> initMessageRequest,
            IGlobalMessageDispatcher messagePublisher, ILogger logger)
        {
            Requires.NotNullOrEmpty(notificationId, nameof(notificationId));
            Requires.NotNull(initMessageRequest, nameof(initMessageRequest));
            Requires.NotNull(messagePublisher, nameof(messagePublisher));
            Requires.NotNull(logger, nameof(logger));
            _serializedEventTaskQueue = new TaskQueue();
            _initMessageRequest = initMessageRequest;
            _messagePublisher = messagePublisher;
            _logger = logger;
            NotificationId = notificationId;
            ClientId = clientId;
        }

        public string ClientId { get; }

        public string NotificationId { get; }

        public async Task<ToastNotificationConfiguration> TryGetConfigurationAsync()
        {
            // Returning early avoids queuing onto a disposed queue. The check is repeated inside
            // the delegate because a close, cancel or disposal can happen while the delegate waits
            // in the queue.
            if (_isDisposed)
            {
                return null;
            }
            try
            {
                return await _serializedEventTaskQueue.QueueTask(() =>
                {
                    if (_isDisposed || _isClosedOrCancelled)
                    {
                        return null;
                    }
                    return _initMessageRequest.Message.ToastNotificationConfiguration;
                });
            }
            catch (ObjectDisposedException)
            {
                return null;
            }
            catch (OperationCanceledException)
            {
                return null;
            }
        }

        public async Task NotifyShown()
        {
            try
            {
                await _serializedEventTaskQueue.QueueTask(async () =>
                {
                    // Shown leaves the flag clear, so a later click or close can still send its
                    // own message.
                    if (!_isClosedOrCancelled)
                    {
                        var notification = _initMessageRequest.OutOfBandCloneFor(new ToastNotificationShownNotificationMessage());
                        await SendNotificationAsync(notification);
                    }
                });
            }
            catch (ObjectDisposedException)
            {
                // ignored, as all is supposed to be disposed now
            }
            catch (OperationCanceledException)
            {
                // ignored, as all is supposed to be disposed now
            }
        }

        public async Task NotifyUserActioned()
        {
            try
            {
                await _serializedEventTaskQueue.QueueTask(async () =>
                {
                    if (!_isClosedOrCancelled)
                    {
                        // The flag is set before publishing, so a NotifyClosed delegate that runs
                        // after this one finds it set and sends no destroyed message. The balloon
                        // click handler issues exactly such a NotifyClosed call right after this
                        // one.
                        _isClosedOrCancelled = true;
                        var notification = _initMessageRequest.OutOfBandCloneFor(new ToastNotificationClickedNotificationMessage());
                        await SendNotificationAsync(notification);
                    }
                });
            }
            catch (ObjectDisposedException)
            {
                // ignored, as all is supposed to be disposed now
            }
            catch (OperationCanceledException)
            {
                // ignored, as all is supposed to be disposed now
            }
        }

        public async Task NotifyClosed()
        {
            try
            {
                await _serializedEventTaskQueue.QueueTask(async () =>
                {
                    if (!_isClosedOrCancelled)
                    {
                        _isClosedOrCancelled = true;
                        var notification = _initMessageRequest.OutOfBandCloneFor(new ToastNotificationDestroyedNotificationMessage());
                        await SendNotificationAsync(notification);
                    }
                });
            }
            catch (ObjectDisposedException)
            {
                // ignored, as all is supposed to be disposed now
            }
            catch (OperationCanceledException)
            {
                // ignored, as all is supposed to be disposed now
            }
        }

        /// <summary>
        /// Sends no message itself. It returns true only for the call that moves the notification
        /// from live to cancelled, and false if it was already clicked, closed or cancelled, or if
        /// the queue is disposed.
        /// </summary>
        public async Task<bool> TryCancel()
        {
            try
            {
                var wasCancelled = await _serializedEventTaskQueue.QueueTask(() =>
                {
                    if (!_isClosedOrCancelled)
                    {
                        _isClosedOrCancelled = true;
                        return true;
                    }
                    return false;
                });
                return wasCancelled;
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Repeat calls do nothing. Setting the flag makes any later configuration lookup or notify
        /// call a no-op, even one that got past the queue.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !_isDisposed)
            {
                _isDisposed = true;
                _serializedEventTaskQueue.Dispose();
                _isClosedOrCancelled = true;
            }
        }

        /// <summary>
        /// Publish failures are logged and swallowed, so they never reach the balloon event
        /// handlers that call the Notify methods. A flag set before the send stays set even if the
        /// send fails.
        /// </summary>
        private async Task SendNotificationAsync<TNotification>(IReadOnlyMessageContext<TNotification> notification)
            where TNotification : NotificationMessage
        {
            try
            {
                await _messagePublisher.PublishMessageAsync(notification);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Host notification failed to post a message through the message publisher.");
            }
        }
    }
}
