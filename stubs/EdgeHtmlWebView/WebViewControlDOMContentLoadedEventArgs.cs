// Stand-in for the EdgeHtml WebView control of the Windows Community Toolkit
// (Microsoft.Toolkit.Forms.UI.Controls.WebView), which is not available here: only the members the
// main app calls. It renders nothing; it fetches the page over HTTP and runs its inline scripts
// with Jint (see WebView.cs).

using System;

namespace Microsoft.Toolkit.Win32.UI.Controls.Interop.WinRT
{
    /// <summary>
    /// Raised when the page's document is parsed and its inline scripts have run.
    /// </summary>
    public sealed class WebViewControlDOMContentLoadedEventArgs : EventArgs
    {
        internal WebViewControlDOMContentLoadedEventArgs(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; }
    }
}
