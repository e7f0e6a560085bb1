using System;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows.Forms;
using JaldaLin.Companion.Exceptions.General;
using JaldaLin.Multithreading;
using JaldaLin.Validations;
using Microsoft.Extensions.Logging;

namespace JaldaLin.Companion.Application.WinClassic.Components.BrowserControls
{
    /// <summary>
    /// The fallback on the WinForms WebBrowser (Internet Explorer); the page reaches the app through
    /// window.external.NotifyLegacy (ClientBrowserInternetExplorerInterop) and the app reaches the
    /// page through an eval of the SPA receive function.
    /// </summary>
    internal class ClientBrowserControlInternetExplorer : ClientBrowserControl
    {
        private WebBrowser                     _webControl;
        private readonly ILogger               _log;
        /// <summary>
        /// Completes when the current document has loaded; PostMessageAsync waits on it.
        /// </summary>
        private volatile TaskCompletionSource<bool> _activeNavigationTaskSource;
        private readonly SynchronizationContextSwitcher _uiTaskDispatcher;

        public ClientBrowserControlInternetExplorer(ILogger<ClientBrowserControlInternetExplorer> log, SynchronizationContextSwitcher uiTaskDispatcher)
        {
            Requires.NotNull(log, nameof(log));
            Requires.NotNull(uiTaskDispatcher, nameof(uiTaskDispatcher));

            _uiTaskDispatcher           = uiTaskDispatcher;
            _log                        = log;
            _activeNavigationTaskSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

            _log.LogInformation("Internet Explorer embedded control created.");
        }

        public override event EventHandler<BrowserCompleteNavigationEventArgs>    BrowserUriChanged;
        public override event EventHandler<BrowserMessageReceivedEventArgs>       BrowserMessageReceived;

        public override Task CreateControlAsync(Control parentControl)
        {
            _webControl?.Dispose();
            _webControl = new WebBrowser
            {
                Dock                           = DockStyle.Fill,
                ScriptErrorsSuppressed         = true,
                IsWebBrowserContextMenuEnabled = false,
                ObjectForScripting             = new ClientBrowserInternetExplorerInterop(this)
            };
            _webControl.Navigating        += WebNavigating;
            _webControl.DocumentCompleted += WebDocumentCompleted;
            parentControl.Controls.Add(_webControl);

            _log.LogInformation("Internet Explorer browser initialized.");
            _activeNavigationTaskSource.TrySetResult(true);
            return Task.CompletedTask;
        }

        public override async Task NavigateAsync(Uri uri, bool force)
        {
            Requires.NotNull(_webControl, nameof(_webControl));
            try
            {
                await _uiTaskDispatcher.SwitchToContextAsync();
                var currentTaskSource = _activeNavigationTaskSource;
                if (!currentTaskSource.Task.IsCompleted)
                {
                    if(force) _webControl.Stop();
                    await Task.WhenAny(currentTaskSource.Task);
                    await _uiTaskDispatcher.SwitchToContextAsync();
                }

                _activeNavigationTaskSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                _webControl.Navigate(uri);
            }
            catch(Exception ex)
            {
                _log.LogError(ex, $"Navigation to '{uri}' failed to start.");
                _activeNavigationTaskSource.TrySetException(ex);
                throw new JaldaLinCompanionBrowserNavigationException("Unable to reach the JaldaLin servers.", ex);
            }
        }

        public override async Task PostMessageAsync(string serializedMessage)
        {
            Requires.NotNullOrEmpty(serializedMessage, nameof(serializedMessage));
            try
            {
                await _activeNavigationTaskSource.Task.ConfigureAwait(false);
                await _uiTaskDispatcher.SwitchToContextAsync();
                _webControl.Document.InvokeScript("eval", new object[] { $"window.{SpaOnHostMessageReceivedJavascriptFunction}({JsonSerializer.Serialize(serializedMessage)});" });
            }
            catch(Exception ex)
            {
                _log.LogError(ex, "Posting a message to the browser failed.");
                throw;
            }
        }

        /// <summary>
        /// Called by ClientBrowserInternetExplorerInterop.NotifyLegacy with what the page posted.
        /// </summary>
        internal void Notify(string data)
        {
            BrowserMessageReceived?.Invoke(this, new BrowserMessageReceivedEventArgs(data));
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if(disposing)
            {
                _activeNavigationTaskSource?.TrySetCanceled();
                _webControl?.Dispose();
            }
        }

        private void WebNavigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            _log.LogInformation($"Navigation starting for '{e.Url}'.");
            BrowserUriChanged?.Invoke(this, new BrowserCompleteNavigationEventArgs(e.Url));
        }

        private void WebDocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            try
            {
                _log.LogInformation($"Document loaded for '{e.Url}'.");
                _webControl.Document.InvokeScript("eval", new object[] { $"window.{SpaPostHostMessageJavascriptFunction}=function(serializedMessage){{window.external.NotifyLegacy(serializedMessage);}}" });
                BrowserUriChanged?.Invoke(this, new BrowserCompleteNavigationEventArgs(e.Url));
                _activeNavigationTaskSource.TrySetResult(true);
            }
            catch(Exception ex)
            {
                _log.LogError(ex, $"Unable to initialize the SPA for {e.Url}.");
                _activeNavigationTaskSource.TrySetException(new JaldaLinCompanionBrowserNavigationException("The handshake with the JaldaLin servers has failed.", ex));
            }
        }
    }
}
