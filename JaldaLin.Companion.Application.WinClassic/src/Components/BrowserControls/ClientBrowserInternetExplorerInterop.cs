/*
 * COM-visible bridge for the legacy browser control: NotifyLegacy relays a string to the owning
 * ClientBrowserControlInternetExplorer through its Notify method.
 */
using System.Runtime.InteropServices;
using System.Security.Permissions;
using JaldaLin.Validations;

namespace JaldaLin.Companion.Application.WinClassic.Components.BrowserControls
{
    // ReSharper disable InconsistentNaming
    [ComVisible(true)]
    [PermissionSet(SecurityAction.Demand, Name="FullTrust")]
    public class ClientBrowserInternetExplorerInterop
    {
        internal ClientBrowserControlInternetExplorer Control;
        internal ClientBrowserInternetExplorerInterop(ClientBrowserControlInternetExplorer control)
        {
            Requires.NotNull(control, nameof(control));
            Control = control;
        }

        /// <summary>
        /// Public and COM-visible so that script can call it; the data goes to Notify unchanged.
        /// </summary>
        public void NotifyLegacy(string data)
        {
            Control.Notify(data);
        }
    }
}
