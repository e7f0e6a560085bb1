/*
 * Pairs an array of toolstrip menu items with a default action and disposes the items when it is
 * disposed. The constructor rejects a null action and a null, empty or null-containing array, so
 * MenuItems holds at least one item.
 */
using JaldaLin.Validations;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace JaldaLin.Companion.Application.WinClassic.Components
{
    public class ClientMenuItemComponentContainer : IDisposable
    {
        public ClientMenuItemComponentContainer(ToolStripItem[] menuItems, Action defaultSingleClientAction)
        {
            Requires.NotNull(defaultSingleClientAction, nameof(defaultSingleClientAction));
            Requires.NotNullOrEmptyOrNullElements(menuItems, nameof(menuItems));

            MenuItems = menuItems;
            DefaultSingleClientAction = defaultSingleClientAction;
        }

        public ToolStripItem[] MenuItems { get; private set; }

        public Action DefaultSingleClientAction { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // ToolStripItem derives from Component, so this cast succeeds for every element.
                foreach (Component menuItemComponent in MenuItems)
                {
                    menuItemComponent.Dispose();
                }
            }
        }
    }
}
