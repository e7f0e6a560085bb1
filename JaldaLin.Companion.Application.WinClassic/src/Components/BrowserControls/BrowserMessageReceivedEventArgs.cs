using System;

namespace JaldaLin.Companion.Application.WinClassic.Components.BrowserControls
{
    /// <summary>
    /// A message the page posted to the host, still serialized.
    /// </summary>
    internal class BrowserMessageReceivedEventArgs : EventArgs
    {
        public BrowserMessageReceivedEventArgs(string serializedMessage)
        {
            SerializedMessage = serializedMessage;
        }

        public string SerializedMessage { get; }
    }
}
