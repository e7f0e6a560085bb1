// Stand-in for the Windows Script Host COM library (IWshRuntimeLibrary, "Windows Script Host
// Object Model"), which is not available here: plain declarations of the members the companion
// calls, so the code compiles. No object exists behind them; creating "WScript.Shell" fails here
// as on a machine without it.

namespace IWshRuntimeLibrary
{
    /// <summary>
    /// A .lnk shortcut; nothing is written until <see cref="Save"/>.
    /// </summary>
    internal interface IWshShortcut
    {
        string TargetPath { get; set; }

        string Description { get; set; }

        /// <summary>
        /// "path,index" of the icon to show.
        /// </summary>
        string IconLocation { get; set; }

        /// <summary>
        /// The full path of the .lnk file.
        /// </summary>
        string FullName { get; }

        void Save();
    }
}
