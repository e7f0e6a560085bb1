/*
 * Pairs a client's identifier with the menu-item container built for it; disposing this pair
 * disposes the container, while the identifier needs no cleanup.
 */
using System;

namespace JaldaLin.Companion.Application.WinClassic.Components
{
    internal sealed class ClientComponents : IDisposable
    {
        public ClientComponents(string clientId, ClientMenuItemComponentContainer menuItems)
        {
            ClientId = clientId;
            MenuItems = menuItems;
        }

        public string ClientId { get; }

        public ClientMenuItemComponentContainer MenuItems { get; }

        public void Dispose()
        {
            MenuItems.Dispose();
        }
    }
}
