/*
 * Hosts one client's single-page app in an owned WinForms window and carries messages both ways
 * between that page and the companion's message dispatcher. The constructor starts two tasks. One
 * builds the form on the UI synchronization context, with a browser panel, loading and error
 * overlays and optional debug tools. The other resolves the client's startup address, navigates,
 * and navigates again after each one-minute wait until the page posts its first message. Outgoing
 * notifications and window-property requests wait on those tasks before touching the browser or
 * form, while incoming browser messages are deserialized, tagged with the client id and handed to
 * the dispatcher on the thread pool. Window state goes through a lazily created supervisor whose
 * change events are sent back to the page, a user close only hides the window, and Dispose tears
 * the form down in the background on the UI context.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using JaldaLin.Companion.Application.WinClassic.Components.BrowserControls;
using JaldaLin.Companion.Application.WinClassic.Resources;
using JaldaLin.Companion.Configuration;
using JaldaLin.Companion.Contexts;
using JaldaLin.Companion.MessageHandling;
using JaldaLin.Companion.Services;
using JaldaLin.Multithreading;
using JaldaLin.Services.Contracts.Companion.Configuration.Requests;
using JaldaLin.Services.Contracts.Companion.General;
using JaldaLin.Services.Contracts.Companion.General.Contexts;
using JaldaLin.Services.Contracts.Companion.General.Notifications;
using JaldaLin.Services.Contracts.Companion.General.Requests;
using JaldaLin.Services.Contracts.Companion.HostUiService.Notifications;
using JaldaLin.Services.Contracts.Companion.HostUiService.Requests;
using JaldaLin.Validations;
using Microsoft.Extensions.Logging;

namespace JaldaLin.Companion.Application.WinClassic.Components
{
    internal class ClientBrowserForm : IClientMessagePublisher, IClientHostUiService, IDisposable
    {
        private readonly JaldaLin.Companion.Contexts.IClientContext _clientContext;
        private readonly JaldaLin.Companion.Services.IGlobalConfigurationService _globalConfigurationService;
        private readonly JaldaLin.Multithreading.SynchronizationContextSwitcher _uiTaskDispatcher;
        private readonly JaldaLin.Companion.Application.WinClassic.Resources.EmbeddedResourceFactoryService _embeddedResourceFactory;
        private readonly ClientBrowserControl _browserControl;
        private readonly JaldaLin.Companion.MessageHandling.IGlobalMessageSerializer _messageSerializer;
        private readonly JaldaLin.Companion.MessageHandling.IGlobalMessageDispatcher _messageDispatcher;
        /// <summary>
        /// Completes once the page has posted its first message, or once Dispose cancelled the
        /// wait. It faults if configuration resolution, navigation or form creation throws, and
        /// every method that awaits it then rethrows that fault.
        /// </summary>
        private readonly System.Threading.Tasks.Task _initializeSpaTask;
        /// <summary>
        /// Set by the first browser message of any kind and cancelled by Dispose.
        /// RunContinuationsAsynchronously keeps InitializeSpaAsync's continuation from running
        /// inline inside the browser event handler that calls TrySetResult.
        /// </summary>
        private readonly System.Threading.Tasks.TaskCompletionSource<bool> _firstMessageReceivedFromBrowserTaskCompletionSource;
        private readonly DebugLoggerControl _debugLoggerControl;
        /// <summary>
        /// How long each navigation attempt waits for that first message before the error overlay
        /// is brought to front and the loop navigates again.
        /// </summary>
        private readonly TimeSpan _retryBrowserNavigationTimeSpan = TimeSpan.FromMinutes(1);

        /// <summary>
        /// Yields the fully built form. It is awaited before any panel or control field is used,
        /// because those fields are only assigned inside InitializeFormAsync.
        /// </summary>
        private System.Threading.Tasks.Task<System.Windows.Forms.Form> _formTask;
        private System.Windows.Forms.Panel _debugPanel;
        private System.Windows.Forms.TextBox _debugUrlTextBox;
        private System.Windows.Forms.CheckBox _debugShowLoadingPanelCheckbox;
        private System.Windows.Forms.Panel _browserPanel;
        private Microsoft.Extensions.Logging.ILogger _log;
        private System.Windows.Forms.Panel _loadingPanel;
        private System.Windows.Forms.Panel _errorOverlayPanel;
        private System.Windows.Forms.Label _loadingLabel;
        private System.Windows.Forms.Label _errorLabel;
        /// <summary>
        /// Null until the first call that needs window state; after that it is created once and
        /// reused, and Dispose disposes it only if it exists.
        /// </summary>
        private ClientBrowserFormStateSupervisor _potentiallyUninitializedFormSupervisor;
        /// <summary>
        /// Ensures the window-state-changed handler is attached once, even though every
        /// window-property request goes through the supervisor lookup.
        /// </summary>
        private bool _formSupervisorMonitoringWindowState;
        private readonly JaldaLin.Companion.Configuration.IDebugConfiguration _debugConfiguration;
        private readonly JaldaLin.Companion.Configuration.IGlobalMainWindowForm _mainForm;

        public ClientBrowserForm(
            JaldaLin.Companion.Configuration.IGlobalMainWindowForm mainForm,
            DebugLoggerControl debugLoggerControl,
            JaldaLin.Companion.Configuration.IDebugConfiguration debugConfiguration,
            ClientBrowserControl browserControl,
            JaldaLin.Companion.MessageHandling.IGlobalMessageSerializer messageSerializer,
            Microsoft.Extensions.Logging.ILogger<ClientBrowserForm> log,
            JaldaLin.Companion.MessageHandling.IGlobalMessageDispatcher messageDispatcher,
            JaldaLin.Companion.Application.WinClassic.Resources.EmbeddedResourceFactoryService embeddedResourceFactory,
            JaldaLin.Companion.Contexts.IClientContext clientContext,
            JaldaLin.Companion.Services.IGlobalConfigurationService globalConfigurationService,
            JaldaLin.Multithreading.SynchronizationContextSwitcher uiTaskDispatcher)
        {
			Requires.NotNull(mainForm, nameof(mainForm));
			Requires.NotNull(debugConfiguration, nameof(debugConfiguration));
            Requires.NotNull(messageDispatcher, nameof(messageDispatcher));
            Requires.NotNull(embeddedResourceFactory, nameof(embeddedResourceFactory));
            Requires.NotNull(log, nameof(log));
            Requires.NotNull(clientContext, nameof(clientContext));
            Requires.NotNull(globalConfigurationService, nameof(globalConfigurationService));
            Requires.NotNull(messageSerializer, nameof(messageSerializer));
            Requires.NotNull(browserControl, nameof(browserControl));
            Requires.NotNull(debugLoggerControl, nameof(debugLoggerControl));

            _mainForm = mainForm;
            _debugLoggerControl = debugLoggerControl;
            this._log = log;
            this._messageDispatcher = messageDispatcher;
            this._embeddedResourceFactory = embeddedResourceFactory;
            this._clientContext = clientContext;
            this._globalConfigurationService = globalConfigurationService;
            this._uiTaskDispatcher = uiTaskDispatcher;
            this._browserControl = browserControl;
            this._debugConfiguration = debugConfiguration;
            this._messageSerializer = messageSerializer;

            // Created before either task starts, because both InitializeSpaAsync and
            // OnBrowserMessageReceived use it.
            this._firstMessageReceivedFromBrowserTaskCompletionSource = new System.Threading.Tasks.TaskCompletionSource<bool>(System.Threading.Tasks.TaskCreationOptions.RunContinuationsAsynchronously);

            // Form creation starts first. InitializeSpaAsync awaits _formTask before navigating,
            // so the two steps keep that order even though neither is awaited here.
            this._formTask = this.InitializeFormAsync();
            this._initializeSpaTask = this.InitializeSpaAsync();
        }

        public async System.Threading.Tasks.Task SendMessageAsync<TNotification>(JaldaLin.Companion.MessageHandling.IReadOnlyMessageContext<TNotification> messageContext, bool preventMessageLogging = false)
            where TNotification : JaldaLin.Services.Contracts.Companion.General.Notifications.NotificationMessage
        {
            Requires.NotNull(messageContext, nameof(messageContext));
            // Logging is skipped when the caller asks for it or when the message implements
            // INonLoggableMessage.
            if (!preventMessageLogging && !(messageContext.Message is INonLoggableMessage))
            {
                this._log.LogDebug($"The client message publisher for '{this._clientContext.ClientId}' is publishing the message {messageContext}");
            }
            try
            {
                // Serializing before the wait makes a message that can't be serialized fail at
                // once, not after the page is ready.
                string serializedMessage = _messageSerializer.SerializeMessage(messageContext);
                // Messages are held until the page has posted its first message. After a startup
                // cancelled by Dispose this wait completes normally and the post is still
                // attempted.
                await _initializeSpaTask.ConfigureAwait(false);
                await _browserControl.PostMessageAsync(serializedMessage).ConfigureAwait(continueOnCapturedContext: false);
                // When the sender tracks processing stages, its DispatchedToBrowserTaskSource is
                // set to true only after PostMessageAsync returned. The Try methods leave an
                // already-completed source unchanged.
                if (messageContext.HasContext<JaldaLin.Companion.Contexts.ProcessingStageMessageContext>())
                {
                    var processingStageMessageContext = messageContext.GetContext<JaldaLin.Companion.Contexts.ProcessingStageMessageContext>();
                    processingStageMessageContext.DispatchedToBrowserTaskSource.TrySetResult(true);
                }
            }
            catch (System.Exception ex)
            {
                this._log.LogDebug(ex, $"The client message publisher failed to publish the message {messageContext}");
                if (messageContext.HasContext<JaldaLin.Companion.Contexts.ProcessingStageMessageContext>())
                {
                    var processingStageMessageContext = messageContext.GetContext<JaldaLin.Companion.Contexts.ProcessingStageMessageContext>();
                    // Cancellation gives a cancelled source and any other error a faulted one, so
                    // whoever waits on it sees the same outcome; the exception is still rethrown
                    // to this method's caller.
                    if (ex is System.OperationCanceledException)
                        processingStageMessageContext.DispatchedToBrowserTaskSource.TrySetCanceled();
                    else
                        processingStageMessageContext.DispatchedToBrowserTaskSource.TrySetException(ex);
                }
                throw;
            }
        }

        public async System.Threading.Tasks.Task ShowAsync()
        {
            // Only the form is awaited, not the page, so the window can be shown while the loading
            // or error overlay is still in front.
            var form = await _formTask.ConfigureAwait(false);
            await _uiTaskDispatcher.SwitchToContextAsync();
            // This overload doesn't attach the window-state handler; only the request-based
            // overload does.
            var formSupervisor = GetFormSupervisorUnsafe(form);
            formSupervisor.SetWindowState(new HostUiSetWindowPropertiesRequestMessage()
            {
                IsVisible = true,
                HasFocus = true,
                IsMaximized = false,
                IsMinimized = false
            });
        }

        /// <summary>
        /// Steps run in order: wait for the page, wait for the form, switch to the UI context, then
        /// use the supervisor, which works on the WinForms window. The state is read back after the
        /// request is applied and returned as a clone of the request's context.
        /// </summary>
        async System.Threading.Tasks.Task<JaldaLin.Companion.MessageHandling.IReadOnlyMessageContext<HostUiWindowPropertiesChangedNotificationMessage>> IClientHostUiService.SetWindowPropertiesAsync(JaldaLin.Companion.MessageHandling.IReadOnlyMessageContext<HostUiSetWindowPropertiesRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            await _initializeSpaTask.ConfigureAwait(false);
            var form = await _formTask.ConfigureAwait(false);
            await _uiTaskDispatcher.SwitchToContextAsync();
            // The first request that reaches this overload is captured by the change handler, and
            // every later out-of-band notification is cloned from it.
            var formSupervisor = GetFormSupervisorUnsafe(request, form);
            formSupervisor.SetWindowState(request.Message);
            var state = formSupervisor.GetWindowState();
            return request.CloneFor(state);
        }

        public async System.Threading.Tasks.Task<JaldaLin.Companion.MessageHandling.IReadOnlyMessageContext<HostUiWindowPropertiesChangedNotificationMessage>> GetWindowPropertiesAsync(JaldaLin.Companion.MessageHandling.IReadOnlyMessageContext<HostUiGetWindowPropertiesRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));

            await _initializeSpaTask.ConfigureAwait(false);
            var form = await _formTask.ConfigureAwait(false);
            await _uiTaskDispatcher.SwitchToContextAsync();
            // Reading state also goes through the request overload, so a get request can be the
            // one that all later change notifications are cloned from.
            var formSupervisor = GetFormSupervisorUnsafe(request, form);
            var state = formSupervisor.GetWindowState();
            return request.CloneFor(state);
        }

        public async System.Threading.Tasks.Task<JaldaLin.Companion.MessageHandling.IReadOnlyMessageContext<HostUiUrlNavigatedNotificationMessage>> NavigateToUrlAsync(JaldaLin.Companion.MessageHandling.IReadOnlyMessageContext<HostUiNavigateUrlRequestMessage> request)
        {
            // Waits for neither the page nor the form. A string that is not an absolute URI makes
            // the Uri constructor throw before any navigation. It passes false where the startup
            // and debug navigations pass true.
            await _browserControl.NavigateAsync(new System.Uri(request.Message.NavigationUri), false);
            return request.CloneFor(new HostUiUrlNavigatedNotificationMessage());
        }

        public void Dispose()
        {
            this.Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Cancelling wakes InitializeSpaAsync out of its one-minute wait. The cancellation
                // is swallowed there, so _initializeSpaTask ends without a fault.
                this._firstMessageReceivedFromBrowserTaskCompletionSource.TrySetCanceled();
                this._potentiallyUninitializedFormSupervisor?.Dispose();

                // The form must be unhooked and disposed on the UI context, and only after it has
                // finished building. So this runs in the background and Dispose returns before the
                // form is gone. If form creation had failed, the awaited fault is logged as a
                // warning.
                _ = System.Threading.Tasks.Task.Run(async () =>
                {
                    try
                    {
                        var form = await this._formTask
                            .ConfigureAwait(false);

                        await this._uiTaskDispatcher.SwitchToContextAsync();

                        UnhookEvents(form);
                        form.Dispose();
                    }
                    catch (Exception ex)
                    {
                        _log.LogWarning(ex, "An error has occurred while destroying the browser form");
                    }
                });
            }
        }

        private void OnBrowserMessageReceived(
            object sender,
            JaldaLin.Companion.Application.WinClassic.Components.BrowserControls.BrowserMessageReceivedEventArgs e)
        {
            // Any message, valid or not, counts as the page being up and ends the startup wait.
            this._firstMessageReceivedFromBrowserTaskCompletionSource.TrySetResult(true);

            // Processing runs on the thread pool so the browser control's event returns at once.
            // Failures are logged here because nothing awaits this task.
            _ = System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    var serializedMessage = e.SerializedMessage;
                    var message = _messageSerializer.DeserializeMessage(serializedMessage);

                    // Only requests are accepted from the page; anything else is rejected and
                    // reaches the error log below.
                    if (!(message.Message is RequestMessage))
                        throw new InvalidOperationException($"The client form for '{this._clientContext.ClientId}' received an invalid request '{e?.SerializedMessage}'.");

                    // Each request gets a fresh ProcessingStageMessageContext, which
                    // SendMessageAsync completes if a message carrying it is later posted to the
                    // page.
                    var processingStageMessageContext = new ProcessingStageMessageContext();

                    var clientMessageContext = message.CloneFor(
                        (RequestMessage)message.Message,
                        processingStageMessageContext,
                        new ClientIdMessageContext() { ClientId = _clientContext.ClientId });

                    // Tag our message with our ClientId so it gets routed to the proper MessageDispatcher etc ...
                    await _messageDispatcher
                        .ProcessMessageAsync(clientMessageContext);
                }
                catch (Exception ex)
                {
                    this._log.LogError(ex, $"An error occurred inside the client browser form for '{this._clientContext.ClientId}' " +
                        $"while executing the request '{e?.SerializedMessage}'.");
                }
            });
        }

        private void FormClosing(object sender, CancelEventArgs e)
        {
            Requires.NotNull(sender, nameof(sender));
            // The handler is attached to Form.Closing, whose arguments are declared as
            // CancelEventArgs. The cast relies on WinForms passing a FormClosingEventArgs there.
            var formEvent = (System.Windows.Forms.FormClosingEventArgs)e;
            // A user close only hides the window, so the form, its browser control and the loaded
            // page survive and ShowAsync can bring them back. Closes for any other reason go
            // ahead.
            if (formEvent.CloseReason == System.Windows.Forms.CloseReason.UserClosing)
            {
                formEvent.Cancel = true;
                ((System.Windows.Forms.Form)sender).Hide();
            }
        }

        private void HookEvents(System.Windows.Forms.Form form)
        {
            // Closing is the only form event this class attaches; UnhookEvents removes it before
            // the form is disposed.
            form.Closing += FormClosing;
        }

        private void UnhookEvents(System.Windows.Forms.Form form)
        {
            form.Closing -= FormClosing;
        }

        /// <summary>
        /// Loops until the page answers. Each pass resolves the configuration, navigates, and races
        /// the first-message task against the retry delay, bringing the browser panel or the error
        /// overlay to front depending on which finishes first.
        /// </summary>
        private async System.Threading.Tasks.Task InitializeSpaAsync()
        {
            try
            {
                bool needToLoop = true;
                while (needToLoop)
                {
                    // The configuration is resolved again on every attempt, so a retry uses the
                    // current StartupUri.
                    var clientConfigurationResponse = await this._globalConfigurationService
                        .ResolveClientAsync(
                        new ConfigurationResolveClientRequestMessage().CreateContext(new ClientIdMessageContext() { ClientId = _clientContext.ClientId }));

                    var clientConfiguration = clientConfigurationResponse.Message.ClientConfiguration;
                    // A StartupUri that is not a valid absolute URI throws here; the error is
                    // logged and faults the whole startup.
                    var browserUri = new System.Uri(clientConfiguration.StartupUri);

                    await this._uiTaskDispatcher.SwitchToContextAsync();
                    // Ensures the panels and browser control exist before navigating and before
                    // either overlay is brought to front below.
                    await _formTask;
                    await _browserControl.NavigateAsync(browserUri, true);

                    var firstMessageReceivedTask = _firstMessageReceivedFromBrowserTaskCompletionSource.Task;

                    // Example: if the page posts its first message 5 seconds after navigating, the
                    // message task wins. If the page stays silent, the 60-second delay wins, the
                    // error panel is shown and the loop navigates again, about once a minute until
                    // success or Dispose. If the message already arrived during navigation, the
                    // completed task wins at once.
                    var completedTask = await System.Threading.Tasks.Task.WhenAny(
                        firstMessageReceivedTask,
                        System.Threading.Tasks.Task.Delay(_retryBrowserNavigationTimeSpan)
                    );

                    if (ReferenceEquals(completedTask, firstMessageReceivedTask))
                    {
                        await completedTask; // unwrap exceptions / cancellations
                        needToLoop = false;
                        await this._uiTaskDispatcher.SwitchToContextAsync();
                        // The browser panel in front covers both overlays, which stay in the form
                        // behind it.
                        this._browserPanel.BringToFront();
                    }
                    else
                    {
                        await this._uiTaskDispatcher.SwitchToContextAsync();
                        // The error overlay stays in front through the next attempt; the loading
                        // panel is not brought back.
                        this._errorOverlayPanel.BringToFront();
                    }
                }
            }
            catch (System.OperationCanceledException)
            {

            }
            catch (System.Exception ex)
            {
                // Other failures, such as resolution errors, a bad URI or failed form creation,
                // are logged and rethrown so that every awaiting caller sees them.
                this._log.LogError(ex, "Failed to initialize the SPA");
                throw;
            }
        }

        /// <summary>
        /// Creates the supervisor on first use and caches it; later calls ignore their form
        /// argument. Callers switch to the UI context first, so the check and the assignment both
        /// run there.
        /// </summary>
        private ClientBrowserFormStateSupervisor GetFormSupervisorUnsafe(System.Windows.Forms.Form form)
        {
            if (_potentiallyUninitializedFormSupervisor is object)
                return _potentiallyUninitializedFormSupervisor;

            var formSupervisor = new ClientBrowserFormStateSupervisor(form, _log);
            _potentiallyUninitializedFormSupervisor = formSupervisor;
            return formSupervisor;
        }

        private ClientBrowserFormStateSupervisor GetFormSupervisorUnsafe(
            IReadOnlyMessageContext request,
            System.Windows.Forms.Form form)
        {
            var formSupervisor = GetFormSupervisorUnsafe(form);

            // Attaches the handler once; later requests reuse the supervisor without adding
            // another subscriber.
            if (_formSupervisorMonitoringWindowState == false)
            {
                formSupervisor.OnWindowStateChanged += new EventHandler<HostUiWindowPropertiesChangedNotificationMessage>(async (object sender, HostUiWindowPropertiesChangedNotificationMessage ev) =>
                {
                    // Yield lets the supervisor that raised the event return before the send
                    // starts. Errors are caught because this lambda is async void and anything it
                    // throws would otherwise escape to the synchronization context.
                    await System.Threading.Tasks.Task.Yield();

                    try
                    {
                        // preventMessageLogging keeps these window-state notifications out of the
                        // debug log.
                        await this.SendMessageAsync(request.OutOfBandCloneFor(ev), preventMessageLogging: true);
                    }
                    catch (Exception ex)
                    {
                        this._log.LogError(ex, "Failed to notify about a window state change");
                    }
                });

                _formSupervisorMonitoringWindowState = true;
            }

            return formSupervisor;
        }

        /// <summary>
        /// Task.Run keeps the constructor from blocking. All form building then runs on the
        /// dispatcher's context, because WinForms controls must be used from the thread that
        /// created them.
        /// </summary>
        private System.Threading.Tasks.Task<System.Windows.Forms.Form> InitializeFormAsync()
        {
            return System.Threading.Tasks.Task.Run(async () =>
            {
                await this._uiTaskDispatcher.SwitchToContextAsync();

                var form = new System.Windows.Forms.Form();

                try
                {
                    //-------- Form Initialization -------------------
                    form.SuspendLayout();
                    // Layout is suspended while children are added and resumed in the finally even
                    // if building fails; ResumeLayout(false) skips the immediate layout pass.
                    try
                    {
                        // The main window becomes the owner, so this window stays above it and is
                        // minimized and closed along with it. The cast throws if the main window
                        // object is not a Form, which faults _formTask.
                        form.Owner = (System.Windows.Forms.Form)this._mainForm;
                        form.Name = "JaldaLinCompanion (" + this._clientContext.ClientId + ")";
                        form.Text = "JaldaLin Companion (" + this._clientContext.ClientId + ")";
                        // Placed manually at 0,0 with an 800 by 600 client area.
                        form.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                        form.Location = new System.Drawing.Point(0, 0);
                        form.ClientSize = new System.Drawing.Size(800, 600);
                        form.Font = new System.Drawing.Font("Microsoft Sans Serif",
                                                             12.0f,
                                                             System.Drawing.FontStyle.Regular,
                                                             System.Drawing.GraphicsUnit.Point,
                                                             0);

                        // With font scaling, AutoScaleDimensions is the font size the layout was
                        // designed for; its ratio to the current font's size scales the controls.
                        form.AutoScaleDimensions = new SizeF(12F, 25F);
                        form.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

                        // The icon stream is disposed right after the Icon is built from it.
                        using (var iconStream = this._embeddedResourceFactory.GetMainWindowIconStream())
                        {
                            form.Icon = new System.Drawing.Icon(iconStream);
                        }

                        form.WindowState = System.Windows.Forms.FormWindowState.Normal;
                        form.MinimizeBox = false;
                        // The close handler is attached early, so the catch below has to unhook it
                        // when building fails.
                        this.HookEvents(form);


                        // MAIN SPA CLIENT STUFF
                        form.Visible = false;

                        // The browser panel is added first. The loading and error overlays added
                        // later fill the same area, and the one brought to front is what the user
                        // sees.
                        this._browserPanel = new System.Windows.Forms.Panel();
                        this._browserPanel.Dock = System.Windows.Forms.DockStyle.Fill;
                        this._browserPanel.Padding = new System.Windows.Forms.Padding(0);
                        this._browserPanel.BackColor = System.Drawing.SystemColors.ControlDark;
                        this._browserPanel.Name = "Main Browser Panel";
                        this._browserPanel.TabIndex = 1;
                        this._browserPanel.Text = "Loading...";
                        this._browserPanel.Visible = true;
                        form.Controls.Add(this._browserPanel);

                        // Debug tools exist only in browser debug mode. Otherwise _debugPanel,
                        // _debugUrlTextBox and _debugShowLoadingPanelCheckbox stay null; the
                        // handlers that may still fire check for null, and the others are never
                        // attached.
                        if (this._debugConfiguration.IsBrowserInDebugMode)
                        {
                            // DEBUGGING
                            var debugSplitter = new System.Windows.Forms.Splitter();
                            debugSplitter.ClientSize = new System.Drawing.Size(4, 4);
                            debugSplitter.BackColor = Color.Brown;
                            debugSplitter.Dock = System.Windows.Forms.DockStyle.Bottom;
                            // Double-clicking the thin splitter toggles the initially hidden debug
                            // panel.
                            debugSplitter.DoubleClick += DebugSplitterDoubleClicked;
                            form.Controls.Add(debugSplitter);

                            this._debugPanel = new System.Windows.Forms.Panel();
                            this._debugPanel.Visible = false;
                            this._debugPanel.Height = 400;
                            this._debugPanel.Name = "Debug Panel";
                            this._debugPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
                            form.Controls.Add(_debugPanel);

                            var debugLogPanel = new System.Windows.Forms.Panel();
                            debugLogPanel.Height = 160;
                            debugLogPanel.Dock = System.Windows.Forms.DockStyle.Fill;
                            debugLogPanel.Padding = new System.Windows.Forms.Padding(2);
                            debugLogPanel.BackColor = System.Drawing.SystemColors.ControlDark;
                            debugLogPanel.Name = "Debugging LOG Panel";
                            _debugPanel.Controls.Add(debugLogPanel);

                            // The shared debug logger control is created on demand and docked into
                            // this form's debug panel.
                            var debugLoggerControl = this._debugLoggerControl.EnsureControlCreatedUnsafe();
                            debugLoggerControl.Dock = System.Windows.Forms.DockStyle.Fill;
                            debugLogPanel.Controls.Add(debugLoggerControl);

                            var loadingPanel = new System.Windows.Forms.Panel();
                            loadingPanel.Height = 40;
                            loadingPanel.Dock = System.Windows.Forms.DockStyle.Top;
                            loadingPanel.Padding = new System.Windows.Forms.Padding(2);
                            loadingPanel.BackColor = System.Drawing.SystemColors.ControlDark;
                            loadingPanel.Name = "Debugging Loading Panel";
                            _debugPanel.Controls.Add(loadingPanel);

                            _debugShowLoadingPanelCheckbox = new System.Windows.Forms.CheckBox();
                            _debugShowLoadingPanelCheckbox.ForeColor = System.Drawing.SystemColors.ButtonFace;
                            _debugShowLoadingPanelCheckbox.Text = "Force show/hide loading panel";
                            _debugShowLoadingPanelCheckbox.AutoSize = true;
                            _debugShowLoadingPanelCheckbox.Name = "Force show loading panel checkbox";
                            _debugShowLoadingPanelCheckbox.Dock = System.Windows.Forms.DockStyle.Left;
                            // Starts checked to match the overlays being visible at startup.
                            _debugShowLoadingPanelCheckbox.Checked = true;  // Loading panel enabled on startup
                            _debugShowLoadingPanelCheckbox.CheckedChanged += this.OnDebugShowLoadingPanelChanged;
                            loadingPanel.Controls.Add(_debugShowLoadingPanelCheckbox);

                            var urlPanel = new System.Windows.Forms.Panel();
                            urlPanel.Height = 40;
                            urlPanel.Dock = System.Windows.Forms.DockStyle.Top;
                            urlPanel.Padding = new System.Windows.Forms.Padding(2);
                            urlPanel.BackColor = System.Drawing.SystemColors.ControlDark;
                            urlPanel.Name = "Debugging URL Panel";
                            _debugPanel.Controls.Add(urlPanel);

                            var debugUrlControl = new System.Windows.Forms.Button();
                            debugUrlControl.ForeColor = System.Drawing.SystemColors.ButtonFace;
                            debugUrlControl.Text = "GO";
                            debugUrlControl.Name = "Debug URL Go";
                            debugUrlControl.Width = 100;
                            debugUrlControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
                            debugUrlControl.Dock = System.Windows.Forms.DockStyle.Right;
                            // GO navigates to the typed address; Enter in the text box does the
                            // same.
                            debugUrlControl.Click += this.OnDebugUrlClicked;
                            urlPanel.Controls.Add(debugUrlControl);

                            this._debugUrlTextBox = new System.Windows.Forms.TextBox();
                            this._debugUrlTextBox.Name = "Debug URL";
                            this._debugUrlTextBox.AutoSize = true;
                            this._debugUrlTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
                            this._debugUrlTextBox.KeyDown += OnDebugUrlTextBoxKeyDown;
                            urlPanel.Controls.Add(_debugUrlTextBox);
                        }

                        // MAIN SPA CLIENT STUFF
                        await _browserControl.CreateControlAsync(_browserPanel);

                        // The message and navigation handlers are attached only after the browser
                        // control has been created inside the browser panel.
                        this._browserControl.BrowserMessageReceived += OnBrowserMessageReceived;                
                        this._browserControl.BrowserUriChanged += OnBrowserUriNavigated;

                        // The loading overlay is in front from startup until the first browser
                        // message or the first timeout.
                        _loadingPanel = new System.Windows.Forms.Panel();
                        _loadingPanel.Dock = System.Windows.Forms.DockStyle.Fill;
                        _loadingPanel.Padding = new System.Windows.Forms.Padding(0);
                        _loadingPanel.Name = "Overlay Panel";
                        _loadingPanel.TabIndex = 2;
                        _loadingPanel.Text = "Loading...";
                        _loadingPanel.Visible = true;
                        _loadingPanel.BackColor = System.Drawing.SystemColors.Window;
                        _loadingLabel = new System.Windows.Forms.Label();
                        _loadingLabel.Text = "Establishing a connection with the JaldaLin servers...";
                        _loadingLabel.AutoSize = false;
                        _loadingLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                        _loadingLabel.Dock = System.Windows.Forms.DockStyle.Fill;
                        _loadingLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
                        _loadingLabel.Size = new System.Drawing.Size(_loadingLabel.PreferredWidth, _loadingLabel.PreferredHeight);
                        _loadingLabel.ForeColor = Color.Black;
                        _loadingPanel.Controls.Add(_loadingLabel);
                        form.Controls.Add(_loadingPanel);

                        // The error overlay is brought to front by InitializeSpaAsync after a
                        // timeout, while it retries.
                        _errorOverlayPanel = new System.Windows.Forms.Panel();
                        _errorOverlayPanel.Dock = System.Windows.Forms.DockStyle.Fill;
                        _errorOverlayPanel.Padding = new System.Windows.Forms.Padding(2);
                        _errorOverlayPanel.Name = "Overlay Panel";
                        _errorOverlayPanel.TabIndex = 2;
                        _errorOverlayPanel.Text = "Error...";
                        _errorOverlayPanel.Visible = true;
                        _errorOverlayPanel.BackColor = System.Drawing.SystemColors.Window;
                        _errorLabel = new System.Windows.Forms.Label();
                        _errorLabel.Text = "Unable to connect to the JaldaLin servers. Retrying...";
                        _errorLabel.AutoSize = false;
                        _errorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                        _errorLabel.Dock = System.Windows.Forms.DockStyle.Fill;
                        _errorLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
                        _errorLabel.Size = new System.Drawing.Size(_loadingLabel.PreferredWidth, _loadingLabel.PreferredHeight);
                        _errorLabel.ForeColor = Color.Black;
                        _errorOverlayPanel.Controls.Add(_errorLabel);
                        form.Controls.Add(_errorOverlayPanel);

                        // Last thing we need is to ensure we're loaded ontop of anything else
                        _loadingPanel.BringToFront();
                    }
                    finally
                    {
                        form.ResumeLayout(false);
                    }
                }
                catch
                {
                    // On any failure the half-built form is unhooked and disposed and the
                    // exception is rethrown, faulting _formTask for every awaiter.
                    this.UnhookEvents(form);
                    form.Dispose();
                    throw;
                }

                return form;
            });
        }

        private void DebugSplitterDoubleClicked(object sender, EventArgs e)
        {
            // _debugPanel exists only in debug mode.
            if (_debugPanel is object)
            {
                _debugPanel.Visible = !_debugPanel.Visible;
            }
        }

        private void OnBrowserUriNavigated(object sender, BrowserCompleteNavigationEventArgs e)
        {
            // Only debug mode has a URL box that mirrors the navigated address.
            if (this._debugUrlTextBox != null)
            {
                this._debugUrlTextBox.Text = e.NavigatedUri.AbsoluteUri;
            }
        }

        /// <summary>
        /// This is an async void event handler, so errors are caught and logged here. A typed
        /// address that isn't an absolute URI fails in the Uri constructor and produces the same
        /// log entry.
        /// </summary>
        private async void OnDebugUrlClicked(object sender, EventArgs e)
        {
            try
            {                
                // The loading overlay is put in front while the typed address loads.
                this._loadingPanel.BringToFront();

                await _browserControl.NavigateAsync(
                    new System.Uri(this._debugUrlTextBox.Text),
                    true);
            }
            catch(Exception)
            {
                this._log.LogError($"An error has occured attempting to navigate to '{this._debugUrlTextBox.Text}'.");
            }
        }

        private void OnDebugUrlTextBoxKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Enter reuses the GO button's handler.
            if (e.KeyCode == System.Windows.Forms.Keys.Enter)
            {
                this.OnDebugUrlClicked(sender, e);
            }
        }

        private void OnDebugShowLoadingPanelChanged(object sender, EventArgs e)
        {
            // Unchecking hides both overlays so the browser panel shows whatever its state.
            // Checking makes both visible again, with the one last brought to front on top.
            this._loadingPanel.Visible = this._debugShowLoadingPanelCheckbox.Checked;
            this._errorOverlayPanel.Visible = this._debugShowLoadingPanelCheckbox.Checked;
        }

        private async void SpamTimerTick(object sender, EventArgs e)
        {
            var serializedMessage = @"{'Message':{'$type':'HostUiWindowPropertiesChangedNotificationMessage'}, 'MessageContexts':[]}";
            var deserializedMessage = _messageSerializer.DeserializeMessage(serializedMessage);
            var hostUiWindowNotificaiton = deserializedMessage.CloneFor(new HostUiWindowPropertiesChangedNotificationMessage());
            await this.SendMessageAsync(hostUiWindowNotificaiton, preventMessageLogging: true);
        }
    }
}
