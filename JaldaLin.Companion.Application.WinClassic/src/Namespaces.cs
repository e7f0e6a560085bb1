// Namespaces that first-commit files import (ClientBrowserControlEdge: Support; DesignerTestForm:
// Services.Contracts.Companion.Clients) but take nothing from; declared so the imports resolve.

namespace JaldaLin.Companion.Application.WinClassic.Support
{
}

namespace JaldaLin.Services.Contracts.Companion.Clients
{
}
