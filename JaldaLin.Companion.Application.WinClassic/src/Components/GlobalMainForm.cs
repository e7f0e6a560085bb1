using JaldaLin.Companion.Configuration;
using JaldaLin.Companion.Contexts;
using JaldaLin.Companion.MessageHandling;
using JaldaLin.Companion.MessageHandling.EventArgs;
using JaldaLin.Companion.Services;
using JaldaLin.Services.Contracts.Companion.HostUiService.Notifications;
using JaldaLin.Services.Contracts.Companion.HostUiService.Requests;
using JaldaLin.Validations;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace JaldaLin.Companion.Application.WinClassic.Components
{
    /// <summary>
    /// The main window (its designer part is in DesignerTestForm.cs): owns the tray icon and one
    /// set of tray menu entries per registered client, and decides the exit code of the verb that
    /// runs it. Closing it ends the program.
    /// </summary>
    public partial class GlobalMainForm : IGlobalMainWindowForm, IGlobalApplicationService
    {
        /// <summary>
        /// The dispatcher keeps its handlers weakly, so the form holds the delegates it registered.
        /// </summary>
        private Func<object, MessageDispatcherClientRegistrationEventArgs, CancellationToken, Task> _clientRegisteredHandler;
        private Func<object, MessageDispatcherClientRegistrationEventArgs, CancellationToken, Task> _clientUnregisteredHandler;

        public ExitCode ExitCode { get; private set; } = ExitCode.NoError;

        /// <summary>
        /// Set by a page's exit request that asks for the program to start again once it has closed.
        /// </summary>
        public bool RestartRequested { get; private set; }

        /// <summary>
        /// The icon GlobalHostNotificationService shows its toasts on.
        /// </summary>
        internal NotifyIcon TrayIcon => trayIcon;

        /// <summary>
        /// The start verb, on the UI thread once the form has loaded: registers the configuration file
        /// type, then starts the registered clients; each one gets its menu entries (and its browser
        /// form) as the dispatcher reports it registered. A failure closes the form with GenericError.
        /// </summary>
        public async Task LoadClientsAsync()
        {
            try
            {
                // Created here, on the UI thread, so every later switch goes back to this thread.
                GC.KeepAlive(_uiTaskDispatcher.Value);
                trayIcon.MouseClick += TrayIconMouseClick;

                _clientRegisteredHandler = OnClientRegisteredAsync;
                _clientUnregisteredHandler = OnClientUnregisteredAsync;
                _globalMessageDispatcher.Value.ClientRegistered += _clientRegisteredHandler;
                _globalMessageDispatcher.Value.ClientUnregistered += _clientUnregisteredHandler;

                try
                {
                    await _extensionManagementService.Value.EnsureOfflineConfigurationFileExtensionRegistered();
                }
                catch (Exception ex)
                {
                    _logger.LogWarning(ex, "The configuration file type could not be registered with the shell.");
                }

                var clientCount = await _globalConfigurationService.Value.LoadClientsAsync();
                _logger.LogInformation($"{clientCount} registered clients were loaded.");
            }
            catch (Exception ex)
            {
                _logger.LogCritical(ex, "Loading the clients has failed. The application is exiting.");
                ExitCode = ExitCode.GenericError;
                Close();
            }
        }

        /// <summary>
        /// The uninstall verb: removes the configuration file type registration, then closes the form
        /// with NoError, or GenericError when that failed.
        /// </summary>
        public async Task Uninstall()
        {
            try
            {
                await _extensionManagementService.Value.RemoveOfflineConfigurationFileExtensionRegistration();
                _logger.LogInformation("The uninstall procedure has completed.");
                ExitCode = ExitCode.NoError;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "The uninstall procedure has failed.");
                ExitCode = ExitCode.GenericError;
            }

            Close();
        }

        /// <summary>
        /// The page's exit request. The form closes once the reply has been posted to the page (at most
        /// 5 s later), so the page learns that the application is exiting; with RestartRequested, Program
        /// starts it again once it has closed.
        /// </summary>
        public Task<IReadOnlyMessageContext<HostUiApplicationExitingNotificationMessage>> ExitApplicationAsync(IReadOnlyMessageContext<HostUiExitApplicationRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));

            _logger.LogInformation("A client has requested the application to exit.");
            RestartRequested = request.Message.RestartRequested;
            var replyPosted = request.HasContext<ProcessingStageMessageContext>()
                ? request.GetContext<ProcessingStageMessageContext>().DispatchedToBrowserTaskSource.Task
                : Task.CompletedTask;
            _ = Task.WhenAny(replyPosted, Task.Delay(5000)).ContinueWith(_ => BeginInvoke(new Action(Close)), TaskScheduler.Default);

            return Task.FromResult(request.CloneFor(new HostUiApplicationExitingNotificationMessage()));
        }

        private async Task OnClientRegisteredAsync(object sender, MessageDispatcherClientRegistrationEventArgs e, CancellationToken cancellationToken)
        {
            await _uiTaskDispatcher.Value.SwitchToContextAsync();
            SetClientMenuItems(_clientComponents.Select(client => client.ClientId).Where(clientId => clientId != e.ClientId).Concat(new[] { e.ClientId }).ToArray());
        }

        private async Task OnClientUnregisteredAsync(object sender, MessageDispatcherClientRegistrationEventArgs e, CancellationToken cancellationToken)
        {
            await _uiTaskDispatcher.Value.SwitchToContextAsync();
            SetClientMenuItems(_clientComponents.Select(client => client.ClientId).Where(clientId => clientId != e.ClientId).ToArray());
        }

        /// <summary>
        /// Rebuilds the whole tray menu, since every entry's shape depends on how many clients there
        /// are. Resolving a client's ClientMenuItemFactory creates its browser form, owned by this one.
        /// </summary>
        private void SetClientMenuItems(string[] clientIds)
        {
            foreach (var clientComponents in _clientComponents)
            {
                clientComponents.Dispose();
            }

            contextMenuStrip1.Items.Clear();

            var clientComponentsList = new List<ClientComponents>();
            foreach (var clientId in clientIds)
            {
                try
                {
                    var menuItemFactory = _globalMessageDispatcher.Value.ResolveClientComponent<ClientMenuItemFactory>(clientId);
                    clientComponentsList.Add(new ClientComponents(clientId, menuItemFactory.CreateMenuItems(clientIds.Length > 1)));
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, $"The menu entries of the client '{clientId}' could not be created.");
                }
            }

            _clientComponents = clientComponentsList.ToArray();
            foreach (var clientComponents in _clientComponents)
            {
                contextMenuStrip1.Items.AddRange(clientComponents.MenuItems.MenuItems);
            }
        }

        /// <summary>
        /// A left click opens the browser when there is a single client; with several it does nothing.
        /// </summary>
        private void TrayIconMouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                foreach (var clientComponents in _clientComponents)
                {
                    clientComponents.MenuItems.DefaultSingleClientAction();
                }
            }
        }
    }
}
