/*
 * Hosts the legacy EdgeHtml WebView inside a Windows Forms parent and connects it to the shared
 * ClientBrowserControl contract. CreateControlAsync builds the control and wires its events.
 * NavigateAsync starts page loads on the UI context. PostMessageAsync pushes strings into the page
 * once the current navigation has settled. One volatile TaskCompletionSource, replaced on each
 * navigation, links the three: the navigation-completed and DOM-loaded handlers settle it, and
 * message posting waits on it, while page messages come back through ScriptNotify after the
 * DOM-loaded handler injects a forwarding function.
 */
using System;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows.Forms;
using JaldaLin.Companion.Application.WinClassic.Support;
using JaldaLin.Companion.Exceptions.General;
using JaldaLin.Multithreading;
using JaldaLin.Validations;
using Microsoft.Extensions.Logging;
using Microsoft.Toolkit.Forms.UI.Controls;
using Microsoft.Toolkit.Win32.UI.Controls.Interop.WinRT;

namespace JaldaLin.Companion.Application.WinClassic.Components.BrowserControls
{
    internal class ClientBrowserControlEdge : ClientBrowserControl
    {
        /// <summary>
        /// Null until CreateControlAsync runs, and NavigateAsync requires it; a second
        /// CreateControlAsync disposes the old control and replaces it.
        /// </summary>
        private WebView                        _webControl;
        private readonly ILogger               _log;
        /// <summary>
        /// Gate for the current navigation. It is pending while a page loads, true once the page
        /// has loaded, faulted if loading failed and canceled on dispose. It is volatile because it
        /// is swapped on the UI context but read by PostMessageAsync before that method switches
        /// there.
        /// </summary>
        private volatile TaskCompletionSource<bool> _activeNavigationTaskSource;
        private readonly SynchronizationContextSwitcher _uiTaskDispatcher;

        public ClientBrowserControlEdge(ILogger<ClientBrowserControlEdge> log, SynchronizationContextSwitcher uiTaskDispatcher)
        {
            Requires.NotNull(log, nameof(log));
            Requires.NotNull(uiTaskDispatcher, nameof(uiTaskDispatcher));
            
            _uiTaskDispatcher           = uiTaskDispatcher;
            _log                        = log;
            // Starts pending, so a PostMessageAsync call made before the control exists waits.
            // RunContinuationsAsynchronously stops awaiting code from running inline inside the
            // browser event handlers that complete it.
            _activeNavigationTaskSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            
            _log.LogInformation("EdgeHtml embedded control created.");
        }

        public override event EventHandler<BrowserCompleteNavigationEventArgs>    BrowserUriChanged;
        public override event EventHandler<BrowserMessageReceivedEventArgs>       BrowserMessageReceived;
        
        public static bool IsSupported(ILogger logger)
        {
            try
            {
                // Building and disposing a throwaway WebView is the probe: any exception from it
                // makes the answer false and is only logged.
                using (new WebView { IsScriptNotifyAllowed = true }) { return true; }
            }
            catch(Exception ex)
            {
                logger.LogInformation(ex, "EdgeHtml browser is not supported.");
                return false;
            }
        }
        
        // Note: This gets invoked on the legacy STA thread, not the current STA thread, so don't touch stuff.
        public override Task CreateControlAsync(Control parentControl)
        {
            // Calling this again tears down the previous control, so handlers are never attached
            // twice to one instance.
            _webControl?.Dispose();
            _webControl = new WebView();
            
            _log.LogInformation("Initializing EdgeHtml browser...");
            // Property and event setup sit between BeginInit and EndInit, so the control applies
            // them together. IsScriptNotifyAllowed must be on for window.external.notify in the
            // page to raise ScriptNotify.
            _webControl.BeginInit();
            _webControl.Location       = new System.Drawing.Point(0, 0);
            _webControl.Size           = new System.Drawing.Size(100, 100);
            _webControl.Dock           = DockStyle.Fill;
            _webControl.AutoSize       = true;
            _webControl.IsScriptNotifyAllowed                   = true;
            _webControl.IsPrivateNetworkClientServerCapabilityEnabled = true;
            _webControl.Visible        = true;
            _webControl.DOMContentLoaded      += WebContentLoaded;
            _webControl.ContentLoading        += WebContentLoading;
            _webControl.NavigationStarting    += WebNavigationStarting;
            _webControl.NavigationCompleted   += WebNavigationCompleted;
            _webControl.UnviewableContentIdentified += WebUnviewableContentIdentified;
            _webControl.ScriptNotify          += ScriptNotifyHandler;
            parentControl.Controls.Add(_webControl);
            _webControl.EndInit();

            _log.LogInformation($"Edge browser '{_webControl.Version}' initialized.");
            // Completes the initial gate from the constructor, so posting is no longer blocked
            // before the first navigation.
            _activeNavigationTaskSource.TrySetResult(true);
            return Task.CompletedTask;
        }


        public override async Task NavigateAsync(Uri uri, bool force)
        {
            Requires.NotNull(_webControl, nameof(_webControl));
            try
            {
                // Every WebView call below runs on the UI context.
                await _uiTaskDispatcher.SwitchToContextAsync();
                var currentTaskSource = _activeNavigationTaskSource;
                // A navigation is still in flight: a forced call stops it, and either way the
                // method then waits for its gate to settle.
                if (!currentTaskSource.Task.IsCompleted)
                {
                    if(force) _webControl.Stop();
                    // Task.WhenAny waits for the gate without rethrowing its fault or
                    // cancellation, so a failed or stopped previous navigation does not abort this
                    // one.
                    await Task.WhenAny(currentTaskSource.Task);
                    // The wait may resume off the UI thread, so the method switches back before it
                    // touches the control.
                    await _uiTaskDispatcher.SwitchToContextAsync();
                }

                // The gate is replaced before Navigate, so this navigation's events complete the
                // new source and later PostMessageAsync callers wait for this page.
                _activeNavigationTaskSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                _webControl.Navigate(uri);
            }
            catch(Exception ex)
            {
                _log.LogError(ex, $"Navigation to '{uri}' failed to start.");
                // Faults whichever gate is current, so queued PostMessageAsync calls fail instead
                // of waiting; the caller gets the wrapped exception.
                _activeNavigationTaskSource.TrySetException(ex);
                throw new JaldaLinCompanionBrowserNavigationException("Unable to reach the JaldaLin servers.", ex);
            }
        }

        public override async Task PostMessageAsync(string serializedMessage)
        {
            Requires.NotNullOrEmpty(serializedMessage, nameof(serializedMessage));
            try
            {
                // Waits for the current navigation. A faulted or canceled gate throws here, and
                // the catch logs and rethrows it.
                await _activeNavigationTaskSource.Task.ConfigureAwait(false);
                await _uiTaskDispatcher.SwitchToContextAsync();
                // JsonSerializer turns the message into a quoted, escaped JavaScript string
                // literal, so the page function receives the original text as its single argument.
                await _webControl.InvokeScriptAsync("eval", $"window.{SpaOnHostMessageReceivedJavascriptFunction}({JsonSerializer.Serialize(serializedMessage)});");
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
                // Canceling the gate releases any PostMessageAsync still waiting on it with a
                // cancellation exception.
                _activeNavigationTaskSource?.TrySetCanceled();
                _webControl?.Dispose();
            }
        }

        private void ScriptNotifyHandler(object? sender, WebViewControlScriptNotifyEventArgs e)
        {
            BrowserMessageReceived?.Invoke(this, new BrowserMessageReceivedEventArgs(e.Value));
        }

        private void WebContentLoading(object? sender, WebViewControlContentLoadingEventArgs e)
        {
            _log.LogInformation($"Web browser control content loading for '{e.Uri}'.");
            // BrowserUriChanged fires on navigation start, on content loading and on successful
            // completion, so a subscriber can see the same URI up to three times per navigation.
            BrowserUriChanged?.Invoke(this, new BrowserCompleteNavigationEventArgs(e.Uri));
        }
        
        private void WebUnviewableContentIdentified(object? sender, WebViewControlUnviewableContentIdentifiedEventArgs e)
        {
            _log.LogWarning($"Unviewable content detected for '{e.Uri}', media type '{e.MediaType}', referrer '{e.Referrer}'.");
        }
        
        private void WebNavigationCompleted(object? sender, WebViewControlNavigationCompletedEventArgs e)
        {
            if(e.IsSuccess)
            {
                _log.LogInformation($"Navigation completed successfully for '{e.Uri}'.");
                BrowserUriChanged?.Invoke(this, new BrowserCompleteNavigationEventArgs(e.Uri));
                _activeNavigationTaskSource.TrySetResult(true);
            }
            else
            {
                _log.LogError($"Navigation completed with a failure for '{e.Uri}', web error status:{e.WebErrorStatus}.");
                // When WebErrorStatus holds its default value, the reason suffix is left out and
                // only the base message remains.
                _activeNavigationTaskSource.TrySetException(new JaldaLinCompanionBrowserNavigationException($"Unable to reach the JaldaLin servers " +
                                                                                                           $"{(e.WebErrorStatus != default ? $"(Reason: {e.WebErrorStatus})" : String.Empty)}"));
            }
        }

        private void WebNavigationStarting(object? sender, WebViewControlNavigationStartingEventArgs e)
        {
            _log.LogInformation($"Navigation starting for '{e.Uri}'.");
            BrowserUriChanged?.Invoke(this, new BrowserCompleteNavigationEventArgs(e.Uri));
        }
        
        private void WebContentLoaded(object? sender, WebViewControlDOMContentLoadedEventArgs e)
        {
            try
            {
                _log.LogInformation($"DOM contents loaded for '{e.Uri}'.");
                // Defines the page function named by SpaPostHostMessageJavascriptFunction so it
                // forwards its argument through window.external.notify, which raises
                // ScriptNotifyHandler. It runs on every DOM load because each new page starts
                // without it.
                _webControl.InvokeScript("eval", $"window.{SpaPostHostMessageJavascriptFunction}=function(serializedMessage){{window.external.notify(serializedMessage);}}");
            }
            catch(Exception ex)
            {
                _log.LogError(ex, $"Unable to initialize the SPA for {e.Uri}.");
                // A failed injection faults the gate, so pending and later posts for this page
                // throw instead of sending to a page that cannot answer.
                _activeNavigationTaskSource.TrySetException(new JaldaLinCompanionBrowserNavigationException("The handshake with the JaldaLin servers has failed.", ex));
            }
        }
    }
}
