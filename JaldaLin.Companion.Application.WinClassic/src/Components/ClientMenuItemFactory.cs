/*
 * Builds the menu entries that open a client's browser form, picking the shape from whether
 * several clients are available. With several clients there is one entry labelled with the client
 * id; otherwise there is a plain "Open" entry. Every entry's Click calls the same handler, which
 * shows the form through ShowAsync. The returned container also carries a callback: it does
 * nothing for several clients and opens the form directly for a single client.
 */
using System;
using System.Windows.Forms;
using JaldaLin.Companion.Contexts;
using JaldaLin.Validations;

namespace JaldaLin.Companion.Application.WinClassic.Components
{
    internal class ClientMenuItemFactory
    {
        private readonly ClientBrowserForm _clientBrowserForm;
        private readonly IClientContext _clientContext;

        public ClientMenuItemFactory(ClientBrowserForm clientBrowserForm, IClientContext clientContext)
        {
            Requires.NotNull(clientBrowserForm, nameof(clientBrowserForm));
            Requires.NotNull(clientContext, nameof(clientContext));

            _clientContext = clientContext;
            _clientBrowserForm = clientBrowserForm;
        }

        public ClientMenuItemComponentContainer CreateMenuItems(bool multipleClientsAvailable)
        {
            ToolStripMenuItem singleClientMenuItem;
            ClientMenuItemComponentContainer result;

            if (multipleClientsAvailable)
            {
                // Putting the client id in both Name and Text keeps entries from different clients
                // distinct within one menu.
                var expandableMenuItem = new ToolStripMenuItem
                {
                    Name = $"ExpandableMenuItem{_clientContext.ClientId}",
                    Text = $"Open ({_clientContext.ClientId})",
                    AutoSize = true
                };

                expandableMenuItem.Click += BrowserOpenMenuItemClick;

                // This empty callback means invoking the container's action has no effect when
                // several clients exist.
                result = new ClientMenuItemComponentContainer(new ToolStripItem[] { expandableMenuItem }, () => { });
            }
            else
            {
                singleClientMenuItem = new ToolStripMenuItem
                {
                    Name = $"SingleClientOpenBrowserMenuItem{_clientContext.ClientId}",
                    Text = "Open",
                    AutoSize = true
                };

                singleClientMenuItem.Click += BrowserOpenMenuItemClick;

                // The callback reuses the click handler with the item as sender, so it acts like a
                // click on the single entry.
                result = new ClientMenuItemComponentContainer(new ToolStripItem[] { singleClientMenuItem }, 
                    () => BrowserOpenMenuItemClick(singleClientMenuItem, new EventArgs()));
            }

            return result;
        }

        /// <summary>
        /// Every click path and the single-client callback end here, so each opens the same form
        /// instance passed to the constructor.
        /// </summary>
        private void BrowserOpenMenuItemClick(object sender, EventArgs e) => _clientBrowserForm.ShowAsync();
    }
}
