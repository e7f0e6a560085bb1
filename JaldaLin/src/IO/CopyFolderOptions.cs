using System;

namespace JaldaLin.IO
{
    /// <summary>
    /// How FileSystemUtilities.CopyFolder copies a folder; subfolders are copied unless told not to.
    /// </summary>
    [Flags]
    public enum CopyFolderOptions
    {
        None = 0,
        DoNotCopySubDirectories = 1,
        OverwriteFiles = 2,

        Recursive = None,
    }
}
