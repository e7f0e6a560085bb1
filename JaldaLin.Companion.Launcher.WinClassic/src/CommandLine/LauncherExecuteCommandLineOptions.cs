/*
 * Declares the default "execute" verb, whose single optional positional value names the action set
 * folder to run.
 */
using CommandLine;

namespace JaldaLin.Companion.Launcher.WinClassic.CommandLine
{
    [Verb("execute", true, HelpText = "Executes an action set")]
    internal class LauncherExecuteCommandLineOptions
    {
        /// <summary>
        /// The default still holds an environment-variable token, so it must be resolved before it
        /// is used as a path.
        /// </summary>
        [Value(0, Required = false, Default = @"%CompanionLauncherFolderPath%\Startup", HelpText = "Action set to execute. Can include environment variables.")]
        public string ActionSetFolderPath { get; set; }
    }
}
