// Stand-in for the EdgeHtml WebView control of the Windows Community Toolkit
// (Microsoft.Toolkit.Forms.UI.Controls.WebView), which is not available here: only the members the
// main app calls. It renders nothing; it fetches the page over HTTP and runs its inline scripts
// with Jint (see WebView.cs).

using System;

namespace Microsoft.Toolkit.Win32.UI.Controls.Interop.WinRT
{
    /// <summary>
    /// Raised when a navigation ends, loaded or failed.
    /// </summary>
    public sealed class WebViewControlNavigationCompletedEventArgs : EventArgs
    {
        internal WebViewControlNavigationCompletedEventArgs(Uri uri, bool isSuccess, WebErrorStatus webErrorStatus)
        {
            Uri = uri;
            IsSuccess = isSuccess;
            WebErrorStatus = webErrorStatus;
        }

        public Uri Uri { get; }

        public bool IsSuccess { get; }

        /// <summary>
        /// Why the navigation failed; Unknown when it succeeded.
        /// </summary>
        public WebErrorStatus WebErrorStatus { get; }
    }
}
