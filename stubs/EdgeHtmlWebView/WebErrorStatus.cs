// Stand-in for the EdgeHtml WebView control of the Windows Community Toolkit
// (Microsoft.Toolkit.Forms.UI.Controls.WebView), which is not available here: only the members the
// main app calls. It renders nothing; it fetches the page over HTTP and runs its inline scripts
// with Jint (see WebView.cs).

namespace Microsoft.Toolkit.Win32.UI.Controls.Interop.WinRT
{
    /// <summary>
    /// Why a navigation failed. An HTTP error status is reported as its status code (404 is NotFound
    /// in the full list); only the values the stand-in names itself are declared.
    /// </summary>
    public enum WebErrorStatus
    {
        Unknown = 0,
        CannotConnect = 14,
        OperationCanceled = 16,
    }
}
