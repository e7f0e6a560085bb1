// Namespaces that ClientBrowserControlEdge (Support) and DesignerTestForm
// (Services.Contracts.Companion.Clients) import but take nothing from; declared so the imports resolve.

namespace JaldaLin.Companion.Application.WinClassic.Support
{
}

namespace JaldaLin.Services.Contracts.Companion.Clients
{
}
