// Stand-in for the Windows shell COM library (Shell32, "Microsoft Shell Controls And Automation"),
// which is not available here: plain declarations of the members the companion calls, so the
// code compiles. No shell object exists behind them; creating "Shell.Application" fails here as on
// a machine without the shell.

using System.Collections;

namespace Shell32
{
    /// <summary>
    /// The items of a shell folder; each enumerated element is a <see cref="FolderItem"/>.
    /// </summary>
    internal interface FolderItems : IEnumerable
    {
    }
}
