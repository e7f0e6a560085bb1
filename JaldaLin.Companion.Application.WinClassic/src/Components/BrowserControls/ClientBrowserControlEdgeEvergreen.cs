/*
 * Hosts the WebView2 (Edge Evergreen) runtime inside a Windows Forms parent, behind the same
 * ClientBrowserControl contract as the EdgeHtml variant. CreateControlAsync builds an environment
 * per client and per runtime version, initializes the core web view and wires its events.
 * NavigateAsync starts navigations on the UI context, and PostMessageAsync runs script in the page
 * once the current navigation has settled. A volatile TaskCompletionSource, swapped on each
 * navigation, links them: the navigation-completed and DOM-loaded handlers settle it and message
 * posting waits on it, while page messages arrive as WebView2 web messages after DOM load injects
 * a forwarding function.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows.Forms;
using JaldaLin.Companion.Configuration;
using JaldaLin.Companion.Contexts;
using JaldaLin.Companion.Exceptions.General;
using JaldaLin.IO;
using JaldaLin.Multithreading;
using JaldaLin.Validations;
using Microsoft.Extensions.Logging;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;

namespace JaldaLin.Companion.Application.WinClassic.Components.BrowserControls
{
    internal class ClientBrowserControlEdgeEvergreen : ClientBrowserControl
    {
        private readonly ILogger                                        _log;
        private readonly SynchronizationContextSwitcher                 _uiTaskDispatcher;
        private readonly IClientContext                                 _clientContext;
        private readonly IDiskLayoutConfiguration _diskLayoutConfiguration;
        /// <summary>
        /// Gate for the current navigation. NavigateAsync swaps it and the navigation handlers
        /// settle it; it is volatile because PostMessageAsync reads it before reaching the UI
        /// context.
        /// </summary>
        private volatile TaskCompletionSource<bool>             _activeNavigationTaskSource;
        /// <summary>
        /// Null until CreateControlAsync runs, and each later call disposes and replaces it.
        /// </summary>
        private          WebView2                                       _webControl;

        public ClientBrowserControlEdgeEvergreen(ILogger<ClientBrowserControlEdgeEvergreen> log, SynchronizationContextSwitcher uiTaskDispatcher, 
                                                 IClientContext clientContext, IDiskLayoutConfiguration diskLayoutConfiguration)
        {
            Requires.NotNull(log, nameof(log));
            Requires.NotNull(uiTaskDispatcher, nameof(uiTaskDispatcher));
            Requires.NotNull(clientContext, nameof(clientContext));
            Requires.NotNull(diskLayoutConfiguration, nameof(diskLayoutConfiguration));
            
            _uiTaskDispatcher           = uiTaskDispatcher;
            _log                        = log;
            _clientContext              = clientContext;
            _diskLayoutConfiguration    = diskLayoutConfiguration;
            // Starts pending. CreateControlAsync does not complete it, so it is settled by the
            // first navigation that finishes, and posting waits until then.
            _activeNavigationTaskSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            
            _log.LogInformation("Edge Evergreen embedded control created.");
        }

        public override event EventHandler<BrowserCompleteNavigationEventArgs>    BrowserUriChanged;
        public override event EventHandler<BrowserMessageReceivedEventArgs>       BrowserMessageReceived;
        
        public static bool IsSupported(ILogger logger)
        {
            try
            {
                logger.LogInformation("Checking if Edge Evergreen browser is supported.");
                // When no runtime is installed, this call is where
                // WebView2RuntimeNotFoundException arises, which the first catch below handles as
                // a plain false.
                var version = CoreWebView2Environment.GetAvailableBrowserVersionString() ?? "unknown";
                using (new WebView2())
                {
                    logger.LogInformation($"Edge Evergreen browser is supported, using WebView2 runtime {version}.");
                    return true;
                }
            }
            catch(WebView2RuntimeNotFoundException ex)
            {
                logger.LogInformation(ex, "Edge Evergreen browser WebView2 runtime is not installed.");
                return false;
            }
            catch(Exception ex)
            {
                logger.LogInformation(ex, "Edge Evergreen browser is not supported.");
                return false;
            }
        }

        public override async Task CreateControlAsync(Control parentControl)
        {
            _log.LogInformation("Initializing Edge Evergreen browser...");
            _webControl?.Dispose();
            _webControl = new WebView2();
            ((System.ComponentModel.ISupportInitialize)_webControl).BeginInit();

            // Falls back to the text unknown when no version string is returned; the value also
            // becomes part of the user data path.
            var webViewVersion    = CoreWebView2Environment.GetAvailableBrowserVersionString() ?? "unknown";
            // User data goes under the client's configuration folder, in a WebView2 subfolder
            // named after the sanitized runtime version, so each client id and each runtime
            // version get separate profiles. For example, a format of X\{0} with client id 42
            // gives X\42\WebView2\ followed by the sanitized version.
            var webViewUserFolder = Path.Combine(String.Format(CultureInfo.CurrentCulture, _diskLayoutConfiguration.ClientConfigurationFolderPathFormat, _clientContext.ClientId), "WebView2",
                                                 FileSystemUtilities.SanitizeFileNameWithoutExtension(webViewVersion, "file"));
            // A null browser folder lets WebView2 pick the installed runtime. The environment must
            // exist before EnsureCoreWebView2Async so that CoreWebView2 is non-null for the
            // settings and handlers below.
            var webViewEnv = await CoreWebView2Environment.CreateAsync(null, 
                                                                       webViewUserFolder);
            await _webControl.EnsureCoreWebView2Async(webViewEnv);

            _webControl.Location       = new System.Drawing.Point(0, 0);
            _webControl.Size           = new System.Drawing.Size(100, 100);
            _webControl.Dock           = DockStyle.Fill;
            _webControl.AutoSize       = true;
            _webControl.Visible        = true;
            _webControl.ContentLoading        += WebContentLoading;
            _webControl.NavigationStarting    += WebNavigationStarting;
            _webControl.NavigationCompleted   += WebNavigationCompleted;
            // Web messages must be enabled for window.chrome.webview.postMessage in the page to
            // raise WebMessageReceived.
            _webControl.CoreWebView2.Settings.IsWebMessageEnabled = true;
            _webControl.CoreWebView2.Settings.AreDevToolsEnabled = false;
            _webControl.CoreWebView2.WebMessageReceived += WebMessageReceived;
            // The async lambda lets the script injection be awaited; WebContentLoadedAsync catches
            // its own failures and turns them into a faulted gate.
            _webControl.CoreWebView2.DOMContentLoaded += async (sender, e) => await WebContentLoadedAsync();
            // Navigates to about:blank with the handlers already attached, so a successful
            // completion settles the initial gate and unblocks posting.
            _webControl.Source = new Uri("about:blank");
            
            parentControl.Controls.Add(_webControl);
            ((System.ComponentModel.ISupportInitialize)_webControl).EndInit();
            _log.LogInformation($"Edge Evergreen browser '{webViewVersion}' initialized.");
        }

        public override async Task NavigateAsync(Uri uri, bool force)
        {
            Requires.NotNull(_webControl, nameof(_webControl));
            _log.LogInformation($"Preparing to inform the browser to navigate to '{uri}' (forced: {force}).");
            try
            {
                // Every control call below runs on the UI context.
                await _uiTaskDispatcher.SwitchToContextAsync();
                var currentTaskSource = _activeNavigationTaskSource;
                if (!currentTaskSource.Task.IsCompleted)
                {
                    if(force) 
                    {
                        _log.LogInformation($"Instructing the browser to stop navigating  to '{_webControl.Source}'.");
                        _webControl.Stop();
                    }
                    
                    // WhenAny only waits: a faulted or canceled previous gate does not throw here,
                    // so the new navigation still starts.
                    await Task.WhenAny(currentTaskSource.Task);
                    // The wait may resume on another thread, so the method returns to the UI
                    // context before using the control.
                    await _uiTaskDispatcher.SwitchToContextAsync();
                }

                // The gate is renewed before Navigate, so this navigation's events settle it and
                // later posts wait for this page.
                _activeNavigationTaskSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                _log.LogInformation($"Instructing the browser to navigate to '{uri}' (forced: {force}).");
                // CoreWebView2.Navigate takes a string, so the Uri is passed in its ToString form.
                _webControl.CoreWebView2.Navigate(uri.ToString());
            }
            catch(Exception ex)
            {
                _log.LogError(ex, $"Navigation to '{uri}' failed to start.");
                // Faults the current gate so that waiting posts fail too; the caller receives the
                // wrapped exception.
                _activeNavigationTaskSource.TrySetException(ex);
                throw new JaldaLinCompanionBrowserNavigationException("Unable to reach the JaldaLin servers.", ex);
            }
        }
        
        public override async Task PostMessageAsync(string serializedMessage)
        {
            Requires.NotNullOrEmpty(serializedMessage, nameof(serializedMessage));
            Requires.NotNull(_webControl, nameof(_webControl));
            try
            {
                // Waits until the current navigation settles. A faulted or canceled gate throws
                // into the catch below.
                await _activeNavigationTaskSource.Task.ConfigureAwait(false);
                await _uiTaskDispatcher.SwitchToContextAsync();
                
                // Edge with a WebView2 Evergreen Runtime is not as robust w.r.t state, can be destroyed occasionally, so guard for that.
                if(_webControl.CoreWebView2 == null)
                {
                    // The message is dropped and the call returns normally, so the caller sees no
                    // error.
                    _log.LogError("Attempted to post message against already disposed CoreWebView2.");
                    return;
                }

                // JsonSerializer quotes and escapes the message as a JavaScript string literal, so
                // the page function gets the original text as its argument.
                await _webControl.CoreWebView2.ExecuteScriptAsync($"window.{SpaOnHostMessageReceivedJavascriptFunction}({JsonSerializer.Serialize(serializedMessage)});");
            }
            catch(Exception ex)
            {
                _log.LogError(ex, "Posting a message to the browser failed.");
                throw;
            }
        }
        
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if(disposing)
            {
                // Cancels the gate so that posts still waiting end with a cancellation exception.
                _activeNavigationTaskSource.TrySetCanceled();
                _webControl?.Dispose();
            }
        }
        
        private void WebMessageReceived(object? sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            // Only messages readable as strings are forwarded; any other message is logged and
            // dropped.
            var webMessage = e.TryGetWebMessageAsString();
            if(webMessage != null)
            {
                BrowserMessageReceived?.Invoke(this, new BrowserMessageReceivedEventArgs(webMessage));
            }
            else
            {
                _log.LogError("Could not read web message sent from browser");
            }
        }
        
        private void WebContentLoading(object? sender, CoreWebView2ContentLoadingEventArgs e)
        {
            Requires.NotNull(_webControl, nameof(_webControl));
            // The URI is read from the control's Source at the moment the event is handled.
            var uri = _webControl.Source;
            _log.LogInformation($"Web browser control content loading for '{uri}'.");
            BrowserUriChanged?.Invoke(this, new BrowserCompleteNavigationEventArgs(uri));
        }
        
        private void WebNavigationCompleted(object? sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            Requires.NotNull(_webControl, nameof(_webControl));
            var uri = _webControl.Source;
            if(e.IsSuccess)
            {
                _log.LogInformation($"Navigation completed successfully for '{uri}'.");
                // BrowserUriChanged also fires on navigation start and content loading, so a
                // subscriber can see one URI several times.
                BrowserUriChanged?.Invoke(this, new BrowserCompleteNavigationEventArgs(uri));
                _activeNavigationTaskSource.TrySetResult(true);
            }
            else
            {
                _log.LogError($"Navigation completed with a failure for '{uri}', web error status:{e.WebErrorStatus}.");
                // The reason suffix appears only when WebErrorStatus is not its default value.
                _activeNavigationTaskSource.TrySetException(new JaldaLinCompanionBrowserNavigationException($"Unable to reach the JaldaLin servers " +
                                                                                                             $"{(e.WebErrorStatus != default ? $"(Reason: {e.WebErrorStatus})" : String.Empty)}"));
            }
        }

        private void WebNavigationStarting(object? sender, CoreWebView2NavigationStartingEventArgs e)
        {
            // The event gives the target as a string, so it is parsed into the Uri that the event
            // args type takes.
            var uri = new Uri(e.Uri);
            _log.LogInformation($"Navigation starting for '{e.Uri}'.");
            BrowserUriChanged?.Invoke(this, new BrowserCompleteNavigationEventArgs(uri));
        }
        
        private async Task WebContentLoadedAsync()
        {
            Requires.NotNull(_webControl, nameof(_webControl));
            var currentUri = _webControl.Source;
            try
            {
                _log.LogInformation($"Web contents loaded for '{currentUri}'.");
                // Runs on every DOM load because each page starts without it. The function named
                // by SpaPostHostMessageJavascriptFunction forwards to
                // window.chrome.webview.postMessage, which raises WebMessageReceived.
                await _webControl.CoreWebView2.ExecuteScriptAsync($"window.{SpaPostHostMessageJavascriptFunction}=function(serializedMessage){{window.chrome.webview.postMessage(serializedMessage);}}");
            }
            catch(Exception ex)
            {
                _log.LogError(ex, $"Unable to initialize the SPA for {currentUri}.");
                // A failed injection faults the gate, so posts for this page throw instead of
                // waiting.
                _activeNavigationTaskSource.TrySetException(new JaldaLinCompanionBrowserNavigationException("The handshake with the JaldaLin servers has failed.", ex));
            }
        }
    }
}
