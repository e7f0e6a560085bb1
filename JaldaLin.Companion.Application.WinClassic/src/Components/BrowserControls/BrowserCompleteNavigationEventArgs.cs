using System;

namespace JaldaLin.Companion.Application.WinClassic.Components.BrowserControls
{
    /// <summary>
    /// The address the browser control is navigating to or has loaded.
    /// </summary>
    internal class BrowserCompleteNavigationEventArgs : EventArgs
    {
        public BrowserCompleteNavigationEventArgs(Uri navigatedUri)
        {
            NavigatedUri = navigatedUri;
        }

        public Uri NavigatedUri { get; }
    }
}
