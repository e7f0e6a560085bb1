/*
 * Registers the WinForms host components in the container: the client browser form and menu item
 * factory per owner scope, the main form and host notification service application-wide and, on
 * request, a debug logger control plus one browser control implementation. Program calls this
 * after the shared bindings, passing true for the browser controls.
 */
using JaldaLin.Companion.Application.WinClassic.Components;
using JaldaLin.Companion.Application.WinClassic.Resources;
using JaldaLin.Companion.Application.WinClassic.Services;
using JaldaLin.Companion.Configuration;
using JaldaLin.Companion.MessageHandling;
using JaldaLin.Companion.Services;
using JaldaLin.Ioc;
using JaldaLin.Validations;
using Microsoft.Extensions.Logging;
using BrowserControls = JaldaLin.Companion.Application.WinClassic.Components.BrowserControls;

namespace JaldaLin.Companion.Application.WinClassic
{
    public static class WinClassicApplicationBindings
    {
        public static void RegisterServices(IComponentContainer iocRegistrar, ILogger logger, bool registerBrowserControls)
        {
            Requires.NotNull(iocRegistrar, nameof(iocRegistrar));
            Requires.NotNull(logger, nameof(logger));

            iocRegistrar.BindToImplementation<IClientMessagePublisher, IClientHostUiService, ClientBrowserForm, ClientBrowserForm>(ComponentBindingScope.OwnerScope);
            iocRegistrar.BindToSelf<ClientMenuItemFactory>(ComponentBindingScope.OwnerScope);
            iocRegistrar.BindToSelf<EmbeddedResourceFactoryService>(ComponentBindingScope.Application);

            iocRegistrar.BindToImplementation<IGlobalMainWindowForm, IGlobalApplicationService, GlobalMainForm, GlobalMainForm>(ComponentBindingScope.Application);
            iocRegistrar.BindToImplementation<IGlobalHostNotificationService, GlobalHostNotificationService>(ComponentBindingScope.Application);
            iocRegistrar.BindToSelf<EmbeddedResourceFactoryService>(ComponentBindingScope.Application);

            // Only when this flag is set do the debug logger and ClientBrowserControl bindings
            // exist; Program passes true, so the start and uninstall paths can build windows that
            // need them.
            if (registerBrowserControls)
            {
                iocRegistrar.BindToSelf<DebugLoggerControl>(ComponentBindingScope.OwnerScope);

                // The browser control is chosen once, at registration, by probing in order:
                // evergreen Edge first, then Edge, and Internet Explorer when neither reports
                // support.
                if (BrowserControls.ClientBrowserControlEdgeEvergreen.IsSupported(logger))
                    iocRegistrar.BindToImplementation<ClientBrowserControl, BrowserControls.ClientBrowserControlEdgeEvergreen>(ComponentBindingScope.OwnerScope);
                else if (BrowserControls.ClientBrowserControlEdge.IsSupported(logger))
                    iocRegistrar.BindToImplementation<ClientBrowserControl, BrowserControls.ClientBrowserControlEdge>(ComponentBindingScope.OwnerScope);
                else
                    iocRegistrar.BindToImplementation<ClientBrowserControl, BrowserControls.ClientBrowserControlInternetExplorer>(ComponentBindingScope.OwnerScope);
            }
        }
    }
}
