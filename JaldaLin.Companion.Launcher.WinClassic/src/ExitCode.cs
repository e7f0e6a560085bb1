/*
 * Process exit codes: zero means success, and each other value names a kind of failure.
 */
namespace JaldaLin.Companion.Launcher.WinClassic
{
    internal enum ExitCode
    {
        NoError = 0,
        GenericError = 1,
        InvalidStartArguments = 2,
        ActionSetFolderNotFound = 3,
        GenericActionSetError = 4
    }
}
