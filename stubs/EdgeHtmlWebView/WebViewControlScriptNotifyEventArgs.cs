// Stand-in for the EdgeHtml WebView control of the Windows Community Toolkit
// (Microsoft.Toolkit.Forms.UI.Controls.WebView), which is not available here: only the members the
// main app calls. It renders nothing; it fetches the page over HTTP and runs its inline scripts
// with Jint (see WebView.cs).

using System;

namespace Microsoft.Toolkit.Win32.UI.Controls.Interop.WinRT
{
    /// <summary>
    /// Raised when the page calls window.external.notify.
    /// </summary>
    public sealed class WebViewControlScriptNotifyEventArgs : EventArgs
    {
        internal WebViewControlScriptNotifyEventArgs(Uri uri, string value)
        {
            Uri = uri;
            Value = value;
        }

        public Uri Uri { get; }

        /// <summary>
        /// The string the page passed to window.external.notify.
        /// </summary>
        public string Value { get; }
    }
}
