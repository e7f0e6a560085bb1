// Stand-in for the EdgeHtml WebView control of the Windows Community Toolkit
// (Microsoft.Toolkit.Forms.UI.Controls.WebView), which is not available here: only the members the
// main app calls. It renders nothing; it fetches the page over HTTP and runs its inline scripts
// with Jint (see WebView.cs).

using System;

namespace Microsoft.Toolkit.Win32.UI.Controls.Interop.WinRT
{
    /// <summary>
    /// Raised when the response is not a page the control can show.
    /// </summary>
    public sealed class WebViewControlUnviewableContentIdentifiedEventArgs : EventArgs
    {
        internal WebViewControlUnviewableContentIdentifiedEventArgs(Uri uri, string mediaType, Uri referrer)
        {
            Uri = uri;
            MediaType = mediaType;
            Referrer = referrer;
        }

        public Uri Uri { get; }

        public string MediaType { get; }

        public Uri Referrer { get; }
    }
}
