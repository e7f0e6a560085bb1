/*
 * Abstract base for an embedded browser control that hosts a page: subclasses build it inside a
 * parent control, navigate, post serialized messages to the page, and raise events for navigation
 * and incoming messages.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using JaldaLin.Companion.Application.WinClassic.Components.BrowserControls;

namespace JaldaLin.Companion.Application.WinClassic.Components
{
    internal abstract class ClientBrowserControl : IDisposable
    {
        /// <summary>
        /// Shared names of the page's script functions, one for each direction of messaging.
        /// </summary>
        protected string SpaOnHostMessageReceivedJavascriptFunction { get; } = @"handleJaldaLinCompanionMessageFromHost";

        protected string SpaPostHostMessageJavascriptFunction { get; } = @"postJaldaLinCompanionMessageToHost";

        public abstract event EventHandler<BrowserCompleteNavigationEventArgs> BrowserUriChanged;

        public abstract event EventHandler<BrowserMessageReceivedEventArgs> BrowserMessageReceived;

        public abstract Task CreateControlAsync(Control parentControl);

        public abstract Task NavigateAsync(Uri uri, bool force);

        public abstract Task PostMessageAsync(string serializedMessage);

        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization is correct because Dispose(true) has already released
            // everything.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The base holds nothing, so subclasses override this to release their browser resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
