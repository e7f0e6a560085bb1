using CommandLine;

namespace JaldaLin.Companion.Application.WinClassic.CommandLine
{
    /// <summary>
    /// The verb the application shortcut starts the main app with; there is no default verb.
    /// </summary>
    [Verb("start", HelpText = "Starts the main app: the IPC server, the tray window and the client windows")]
    public class CommandLineLauncherStartOptions
    {
    }
}
