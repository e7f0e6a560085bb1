// Stand-in for the EdgeHtml WebView control of the Windows Community Toolkit
// (Microsoft.Toolkit.Forms.UI.Controls.WebView), which is not available here: only the members the
// main app calls. It renders nothing; it fetches the page over HTTP and runs its inline scripts
// with Jint.

using System;
using System.ComponentModel;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Jint;
using Microsoft.Toolkit.Win32.UI.Controls.Interop.WinRT;

namespace Microsoft.Toolkit.Forms.UI.Controls
{
    /// <summary>
    /// The page's document is a Jint engine whose global object is window. A navigation raises
    /// NavigationStarting, fetches the page, raises ContentLoading, runs the inline scripts in
    /// order, raises DOMContentLoaded, calls window.onload and raises NavigationCompleted (IsSuccess
    /// from the HTTP status). window.external.notify raises ScriptNotify; console.log writes a line
    /// to standard output. Events are raised on the thread that called Navigate, through its
    /// synchronization context.
    /// </summary>
    public class WebView : Control, ISupportInitialize
    {
        private const string DocumentPrelude =
            "var window = this;" +
            "window.external = { notify: function (value) { __hostNotify(String(value)); } };" +
            "window.console = { log: function () { __hostLog(Array.prototype.map.call(arguments, String).join(' ')); } };";

        private static readonly HttpClient HttpClient = new HttpClient();

        /// <summary>
        /// Inline scripts only: a script element with a src attribute is skipped.
        /// </summary>
        private static readonly Regex ScriptElementPattern = new Regex(
            @"<script\b(?<attributes>[^>]*)>(?<code>.*?)</script\s*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private readonly object _documentSync = new object();
        private Engine _document;
        private CancellationTokenSource _navigationCancellation;

        public event EventHandler<WebViewControlNavigationStartingEventArgs> NavigationStarting;

        public event EventHandler<WebViewControlContentLoadingEventArgs> ContentLoading;

        public event EventHandler<WebViewControlDOMContentLoadedEventArgs> DOMContentLoaded;

        public event EventHandler<WebViewControlNavigationCompletedEventArgs> NavigationCompleted;

        public event EventHandler<WebViewControlUnviewableContentIdentifiedEventArgs> UnviewableContentIdentified;

        public event EventHandler<WebViewControlScriptNotifyEventArgs> ScriptNotify;

        /// <summary>
        /// When false, window.external.notify raises nothing.
        /// </summary>
        public bool IsScriptNotifyAllowed { get; set; }

        public bool IsPrivateNetworkClientServerCapabilityEnabled { get; set; }

        /// <summary>
        /// The script engine's version (the real control reports EDGEHTML.DLL's).
        /// </summary>
        public Version Version => typeof(Engine).Assembly.GetName().Version;

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>
        /// Starts the navigation and returns; a navigation still running is stopped first.
        /// </summary>
        public void Navigate(Uri source)
        {
            Stop();
            var navigationCancellation = new CancellationTokenSource();
            _navigationCancellation = navigationCancellation;
            _ = NavigateAsync(source, navigationCancellation.Token);
        }

        /// <summary>
        /// The running navigation ends with NavigationCompleted, IsSuccess false, OperationCanceled.
        /// </summary>
        public void Stop()
        {
            _navigationCancellation?.Cancel();
        }

        /// <summary>
        /// Calls the page's global function (eval included) with the arguments; returns its result
        /// as a string, null for undefined or null.
        /// </summary>
        public string InvokeScript(string scriptName, params string[] arguments)
        {
            lock (_documentSync)
            {
                if (_document == null)
                {
                    throw new InvalidOperationException("No document is loaded.");
                }

                var result = _document.Invoke(scriptName, arguments);
                return result.IsUndefined() || result.IsNull() ? null : result.ToString();
            }
        }

        /// <summary>
        /// Runs as InvokeScript does, on the calling thread.
        /// </summary>
        public Task<string> InvokeScriptAsync(string scriptName, params string[] arguments)
        {
            try
            {
                return Task.FromResult(InvokeScript(scriptName, arguments));
            }
            catch (Exception ex)
            {
                return Task.FromException<string>(ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Stop();
                lock (_documentSync)
                {
                    _document = null;
                }
            }

            base.Dispose(disposing);
        }

        private async Task NavigateAsync(Uri source, CancellationToken cancellation)
        {
            var errorStatus = WebErrorStatus.Unknown;

            NavigationStarting?.Invoke(this, new WebViewControlNavigationStartingEventArgs(source));
            try
            {
                using (var response = await HttpClient.GetAsync(source, cancellation))
                {
                    var content = await response.Content.ReadAsStringAsync();
                    var mediaType = response.Content.Headers.ContentType?.MediaType ?? "text/html";

                    cancellation.ThrowIfCancellationRequested();
                    if (!response.IsSuccessStatusCode)
                    {
                        errorStatus = (WebErrorStatus)(int)response.StatusCode;
                    }
                    else if (mediaType.IndexOf("html", StringComparison.OrdinalIgnoreCase) < 0)
                    {
                        UnviewableContentIdentified?.Invoke(this, new WebViewControlUnviewableContentIdentifiedEventArgs(source, mediaType, null));
                    }
                    else
                    {
                        LoadDocument(source, content);
                        NavigationCompleted?.Invoke(this, new WebViewControlNavigationCompletedEventArgs(source, true, WebErrorStatus.Unknown));
                        return;
                    }
                }
            }
            catch (OperationCanceledException) when (cancellation.IsCancellationRequested)
            {
                errorStatus = WebErrorStatus.OperationCanceled;
            }
            catch (Exception)
            {
                errorStatus = WebErrorStatus.CannotConnect;
            }

            NavigationCompleted?.Invoke(this, new WebViewControlNavigationCompletedEventArgs(source, false, errorStatus));
        }

        /// <summary>
        /// A new document gets a new engine, so nothing a previous page defined survives. A failing
        /// script is reported on standard output and the next one still runs, as in a browser.
        /// </summary>
        private void LoadDocument(Uri source, string content)
        {
            var document = new Engine();
            document.SetValue("__hostNotify", new Action<string>(value =>
            {
                if (IsScriptNotifyAllowed)
                {
                    ScriptNotify?.Invoke(this, new WebViewControlScriptNotifyEventArgs(source, value));
                }
            }));
            document.SetValue("__hostLog", new Action<string>(Console.WriteLine));
            document.Execute(DocumentPrelude);

            lock (_documentSync)
            {
                _document = document;
            }

            ContentLoading?.Invoke(this, new WebViewControlContentLoadingEventArgs(source));

            foreach (Match scriptElement in ScriptElementPattern.Matches(content))
            {
                if (scriptElement.Groups["attributes"].Value.IndexOf("src", StringComparison.OrdinalIgnoreCase) < 0)
                {
                    RunPageScript(document, scriptElement.Groups["code"].Value);
                }
            }

            DOMContentLoaded?.Invoke(this, new WebViewControlDOMContentLoadedEventArgs(source));
            RunPageScript(document, "if (typeof window.onload === 'function') { window.onload(); }");
        }

        private void RunPageScript(Engine document, string code)
        {
            try
            {
                lock (_documentSync)
                {
                    document.Execute(code);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Script error: {ex.Message}");
            }
        }
    }
}
