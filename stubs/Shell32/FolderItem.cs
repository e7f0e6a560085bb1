// Stand-in for the Windows shell COM library (Shell32, "Microsoft Shell Controls And Automation"),
// which is not available here: plain declarations of the members the companion calls, so the
// code compiles. No shell object exists behind them; creating "Shell.Application" fails here as on
// a machine without the shell.

namespace Shell32
{
    /// <summary>
    /// An item of a shell folder.
    /// </summary>
    internal interface FolderItem
    {
        string Name { get; }

        string Path { get; }

        /// <summary>
        /// True for shortcuts and folder shortcuts.
        /// </summary>
        bool IsLink { get; }

        /// <summary>
        /// The link object (a <see cref="ShellLinkObject"/>) when <see cref="IsLink"/> is true.
        /// </summary>
        object GetLink { get; }

        /// <summary>
        /// Runs a context-menu verb (for instance "pintohome") on the item.
        /// </summary>
        void InvokeVerb(object vVerb);
    }
}
