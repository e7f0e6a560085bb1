using System;

namespace JaldaLin.IO
{
    /// <summary>
    /// How FileSystemUtilities.DeleteFolder deletes a folder. Read-only entries are always removed,
    /// so BypassReadOnly and Default name the plain delete.
    /// </summary>
    [Flags]
    public enum DeleteOptions
    {
        None = 0,
        DoNotDeleteSubDirectories = 1,
        DoNotDeleteRootFolder = 2,

        Default = None,
        BypassReadOnly = None,
    }
}
