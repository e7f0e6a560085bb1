using CommandLine;

namespace JaldaLin.Companion.Application.WinClassic.CommandLine
{
    [Verb("uninstall", HelpText = "Removes what the main app set up for the current user")]
    public class CommandLineUninstallOptions
    {
    }
}
