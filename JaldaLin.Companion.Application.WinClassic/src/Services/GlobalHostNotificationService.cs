/*
 * Accepts toast notification requests, keeps each live one in a dictionary keyed by notification
 * id, and shows them one at a time as tray balloon tips. Create adds a HostNotification to both
 * the dictionary and a producer-consumer queue. A loop started by the constructor dequeues each
 * one, shows it on the main form's tray icon and waits for a click or close. It then disposes the
 * notification and drops it from the dictionary. Destroy, list and resolve work only against the
 * dictionary, so they see notifications both waiting and on screen. Disposal disposes the queue
 * and every tracked notification.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using JaldaLin.Companion.Application.WinClassic.Components;
using JaldaLin.Companion.Application.WinClassic.Services.Data;
using JaldaLin.Companion.Contexts;
using JaldaLin.Companion.Exceptions.HostUiNotification;
using JaldaLin.Companion.MessageHandling;
using JaldaLin.Companion.Services;
using JaldaLin.Multithreading;
using JaldaLin.Services.Contracts.Companion.ToastNotifications.Contexts;
using JaldaLin.Services.Contracts.Companion.ToastNotifications.Data;
using JaldaLin.Services.Contracts.Companion.ToastNotifications.Notifications;
using JaldaLin.Services.Contracts.Companion.ToastNotifications.Requests;
using JaldaLin.Validations;
using Microsoft.Extensions.Logging;

namespace JaldaLin.Companion.Application.WinClassic.Services
{
    internal class GlobalHostNotificationService : IGlobalHostNotificationService, IDisposable
    {
        /// <summary>
        /// Written by Dispose and read from request calls; volatile so each read sees the latest
        /// write.
        /// </summary>
        private volatile bool _isDisposed;
        private readonly SynchronizationContextSwitcher _uiTaskDispatcher;
        private readonly ILogger _logger;
        /// <summary>
        /// Sets the order in which notifications are shown. The dictionary holds the same instances
        /// for lookup by id.
        /// </summary>
        private readonly AsyncProducerConsumer<HostNotification> _notificationQueue;
        /// <summary>
        /// Entries leave only when the display loop finishes with one, or all at once in Dispose.
        /// So a cancelled id stays listed until the loop reaches it.
        /// </summary>
        private readonly ConcurrentDictionary<string, HostNotification> _queuedHostNotifications;
        private readonly IGlobalMessageDispatcher _messagePublisher;
        private readonly GlobalMainForm _mainForm;

        public GlobalHostNotificationService(ILogger<GlobalHostNotificationService> logger, IGlobalMessageDispatcher messagePublisher, SynchronizationContextSwitcher uiTaskDispatcher, GlobalMainForm mainForm)
        {
            Requires.NotNull(uiTaskDispatcher, nameof(uiTaskDispatcher));
            Requires.NotNull(mainForm, nameof(mainForm));
            Requires.NotNull(logger, nameof(logger));
            Requires.NotNull(messagePublisher, nameof(messagePublisher));
            _uiTaskDispatcher = uiTaskDispatcher;
            _logger = logger;
            _queuedHostNotifications = new ConcurrentDictionary<string, HostNotification>();
            _notificationQueue = new AsyncProducerConsumer<HostNotification>();
            _messagePublisher = messagePublisher;
            _mainForm = mainForm;
            // Starts the display loop in the background without awaiting it. Its failures are
            // logged inside DisplayNotificationsAsync.
            Task.Run(async () => { await DisplayNotificationsAsync(); });
        }

        public async Task<IReadOnlyMessageContext<ToastNotificationCreatedNotificationMessage>> CreateToastNotificationAsync(
            IReadOnlyMessageContext<ToastNotificationCreateRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            Requires.NotNull(request.Message, nameof(request.Message));
            Requires.NotNull(request.Message.ToastNotificationConfiguration, nameof(request.Message.ToastNotificationConfiguration));
            ThrowIfDisposed();
            var notificationId = request.GetContext<ToastNotificationIdentityMessageContext>().ToastNotificationId;
            // A request without a client context stores a null ClientId, so the notification then
            // appears only in unfiltered lists.
            var clientId = request.HasContext<ClientIdMessageContext>() ? request.GetContext<ClientIdMessageContext>().ClientId : null;
            var queuedNotification = new HostNotification(notificationId, clientId, request, _messagePublisher, _logger);
            try
            {
                // TryAdd rejects the id of any notification still in the dictionary, whether
                // waiting or on screen. Once the loop removes it, the id can be used again.
                if (!_queuedHostNotifications.TryAdd(queuedNotification.NotificationId, queuedNotification))
                {
                    throw new JaldaLinCompanionToastNotificationInvalidIdException("A notification having the same identifier is already active.");
                }
                _notificationQueue.Enqueue(queuedNotification);
            }
            catch
            {
                // Disposing the new instance leaves any existing notification with the same id
                // untouched. The exception is then rethrown to the caller.
                queuedNotification.Dispose();
                throw;
            }
            // The created reply returns as soon as the notification is queued; showing it happens
            // later in the loop.
            return request.CloneFor(new ToastNotificationCreatedNotificationMessage());
        }

        public async Task<IReadOnlyMessageContext<ToastNotificationDestroyedNotificationMessage>> DestroyToastNotificationAsync(
            IReadOnlyMessageContext<ToastNotificationDestroyRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            ThrowIfDisposed();
            var notificationId = request.GetContext<ToastNotificationIdentityMessageContext>().ToastNotificationId;
            var hostNotification = GetQueuedHostNotification(notificationId);
            var wasCancelled = await hostNotification.TryCancel();
            // TryCancel fails when the notification was already clicked, closed or cancelled, or
            // its queue is disposed. A second destroy of the same id therefore gets an invalid
            // state error rather than an invalid id one. A cancelled notification stays in the
            // dictionary until the loop dequeues it, gets a null configuration and skips it
            // without showing.
            if (!wasCancelled)
            {
                throw new JaldaLinCompanionToastNotificationInvalidStateException();
            }
            var response = request.CloneFor(new ToastNotificationDestroyedNotificationMessage());
            return response;
        }

        public Task<IReadOnlyMessageContext<ToastNotificationListedNotificationMessage>> ListToastNotificationsAsync(
            IReadOnlyMessageContext<ToastNotificationListRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            ThrowIfDisposed();
            var clientId = request.HasContext<ClientIdMessageContext>() ? request.GetContext<ClientIdMessageContext>().ClientId : null;
            // Example: entries A (client "c1"), B (client "c2") and C (no client). A request from
            // "c1" lists only A, while a request without a client context lists A, B and C.
            var notificationIds = _queuedHostNotifications.Values
                .Where(notification => clientId == null || notification.ClientId == clientId)
                .Select(notification => notification.NotificationId)
                .ToArray();
            var listedNotificationMessage = new ToastNotificationListedNotificationMessage
            {
                ToastNotificationIds = notificationIds
            };
            return Task.FromResult(request.CloneFor(listedNotificationMessage));
        }

        public async Task<IReadOnlyMessageContext<ToastNotificationResolvedNotificationMessage>> ResolveToastNotificationsAsync(
            IReadOnlyMessageContext<ToastNotificationResolveRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            ThrowIfDisposed();
            var notificationId = request.GetContext<ToastNotificationIdentityMessageContext>().ToastNotificationId;
            var hostNotification = GetQueuedHostNotification(notificationId);
            var configuration = await hostNotification.TryGetConfigurationAsync();
            // Null here means the notification was cancelled, clicked, closed or disposed.
            if (configuration == null)
            {
                throw new JaldaLinCompanionToastNotificationInvalidStateException();
            }
            var response = request.CloneFor(new ToastNotificationResolvedNotificationMessage { ToastNotificationConfiguration = configuration });
            return response;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private HostNotification GetQueuedHostNotification(string notificationId)
        {
            Requires.NotNull(notificationId, nameof(notificationId));
            ThrowIfDisposed();
            if (!_queuedHostNotifications.TryGetValue(notificationId, out var hostNotification))
            {
                throw new JaldaLinCompanionToastNotificationInvalidIdException();
            }
            return hostNotification;
        }

        private async Task DisplayNotificationsAsync()
        {
            try
            {
                // The tray icon is read on the UI context. The loop itself then runs on the thread
                // pool, and each display switches back to the UI context on its own.
                await _uiTaskDispatcher.SwitchToContextAsync();
                var notificationIcon = _mainForm.TrayIcon;
                await Task.Run(async () =>
                {
                    var waitForMore = true;
                    while (waitForMore)
                    {
                        try
                        {
                            // Each notification is awaited to the end before the next is dequeued,
                            // which gives the one-at-a-time display. The using disposes it once
                            // its display finishes.
                            using (var queuedNotification = await _notificationQueue.DequeueAsync(CancellationToken.None))
                            {
                                await DisplayNotificationAsync(notificationIcon, queuedNotification);
                                // Removal comes only after display, so the id stays visible to
                                // list, resolve and destroy while waiting and while shown.
                                _queuedHostNotifications.TryRemove(queuedNotification.NotificationId, out var _);
                            }
                        }
                        catch (ObjectDisposedException)
                        {
                            // Either exception from the queue, as after Dispose disposes it, ends
                            // the loop. Any other exception leaves the loop and is logged by the
                            // outer catch.
                            waitForMore = false;
                        }
                        catch (OperationCanceledException)
                        {
                            waitForMore = false;
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "The global host notification service failed.");
            }
        }

        private async Task DisplayNotificationAsync(NotifyIcon notificationIcon, HostNotification hostNotification)
        {
            try
            {
                var hostNotificationConfiguration = await hostNotification.TryGetConfigurationAsync();
                // A notification cancelled while waiting in the queue has no configuration and is
                // skipped without touching the tray icon.
                if (hostNotificationConfiguration == null)
                {
                    _logger.LogInformation($"Ignoring the host notification '{hostNotification.NotificationId}' due to an absent configuration (most likely it got cancelled).");
                    return;
                }
                // Back on the UI context for wiring handlers and calling ShowBalloonTip, because
                // the loop runs on the thread pool.
                await _uiTaskDispatcher.SwitchToContextAsync();
                // Completed by the click or close handler. TrySetResult lets both fire without
                // throwing.
                var completeCurrentNotificationTaskCompletionSource = new TaskCompletionSource<bool>();
                EventHandler onBalloonClicked = (sender, ev) =>
                {
                    _logger.LogInformation($"User clicked on notification '{hostNotification.NotificationId}'.");
                    // Neither call is awaited. The clicked delegate sets the flag, so the close
                    // call that follows sends no destroyed message once the clicked one has run.
                    hostNotification.NotifyUserActioned();
                    hostNotification.NotifyClosed();
                    completeCurrentNotificationTaskCompletionSource.TrySetResult(true);
                };
                EventHandler onBalloonShown = (sender, ev) =>
                {
                    _logger.LogInformation($"Host showing notification '{hostNotification.NotificationId}'.");
                    hostNotification.NotifyShown();
                };
                EventHandler onBalloonClosed = (sender, ev) =>
                {
                    _logger.LogInformation($"Host closing notification '{hostNotification.NotificationId}'.");
                    hostNotification.NotifyClosed();
                    completeCurrentNotificationTaskCompletionSource.TrySetResult(true);
                };
                notificationIcon.BalloonTipClicked += onBalloonClicked;
                notificationIcon.BalloonTipShown += onBalloonShown;
                notificationIcon.BalloonTipClosed += onBalloonClosed;
                try
                {
                    _logger.LogInformation($"Calling the WinApi to display the host notification '{hostNotification.NotificationId}'.");
                    // The time to live is converted to milliseconds. Example: TimeToLiveSeconds 10
                    // gives a 10000 ms timeout.
                    notificationIcon.ShowBalloonTip(hostNotificationConfiguration.TimeToLiveSeconds*1000, hostNotificationConfiguration.Title, hostNotificationConfiguration.Message, GetTooltipIcon(hostNotificationConfiguration.MessageType));
                    // The wait ends only through the clicked or closed handler.
                    await completeCurrentNotificationTaskCompletionSource.Task;
                    // Holds the loop 3000 ms more before the handlers are detached and the next
                    // notification is dequeued.
                    await Task.Delay(3000);
                }
                finally
                {
                    // Detaching in finally matters because all notifications share one tray icon.
                    // Left attached, these handlers would also fire for the next balloon's events.
                    notificationIcon.BalloonTipClicked -= onBalloonClicked;
                    notificationIcon.BalloonTipShown -= onBalloonShown;
                    notificationIcon.BalloonTipClosed -= onBalloonClosed;
                }
            }
            catch (ObjectDisposedException) { /* ignored */ }
            catch (OperationCanceledException) { /* ignored */ }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Displaying a notification icon failed.");
            }
        }

        private void ThrowIfDisposed()
        {
            if (_isDisposed)
            {
                throw new ObjectDisposedException(typeof(GlobalHostNotificationService).Name);
            }
        }

        /// <summary>
        /// Any message type not listed maps to no icon.
        /// </summary>
        private ToolTipIcon GetTooltipIcon(ToastNotificationMessageType messageType)
        {
            switch (messageType)
            {
                case ToastNotificationMessageType.Error: return ToolTipIcon.Error;
                case ToastNotificationMessageType.Warning: return ToolTipIcon.Warning;
                case ToastNotificationMessageType.Informational: return ToolTipIcon.Info;
                default: return ToolTipIcon.None;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeat calls do nothing. Disposing the queue lets the display loop end through its
            // catch for disposed or cancelled work. Each tracked notification is disposed so
            // pending calls on it return early.
            if (disposing && !_isDisposed)
            {
                _isDisposed = true;
                _notificationQueue.Dispose();
                foreach (var hostNotification in _queuedHostNotifications.Values)
                {
                    hostNotification.Dispose();
                }
                _queuedHostNotifications.Clear();
            }
        }
    }
}
