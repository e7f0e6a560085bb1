// Stand-in for the Windows shell COM library (Shell32, "Microsoft Shell Controls And Automation"),
// which is not available here: plain declarations of the members the companion calls, so the
// code compiles. No shell object exists behind them; creating "Shell.Application" fails here as on
// a machine without the shell.

namespace Shell32
{
    /// <summary>
    /// A shell folder.
    /// </summary>
    internal interface Folder
    {
        /// <summary>
        /// The items the folder holds.
        /// </summary>
        FolderItems Items();
    }
}
