// Stand-in for the Windows Script Host COM library (IWshRuntimeLibrary, "Windows Script Host
// Object Model"), which is not available here: plain declarations of the members the companion
// calls, so the code compiles. No object exists behind them; creating "WScript.Shell" fails here
// as on a machine without it.

namespace IWshRuntimeLibrary
{
    /// <summary>
    /// The newest interface of the script host shell object.
    /// </summary>
    internal interface IWshShell3 : IWshShell
    {
    }
}
