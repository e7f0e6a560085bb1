using System;

namespace JaldaLin.IO
{
    /// <summary>
    /// How FileSystemUtilities.Compress builds an archive; subfolders are included unless told not to.
    /// </summary>
    [Flags]
    public enum CompressOptions
    {
        None = 0,
        OverwriteArchive = 1,
        IncludeSourceDirectoryAsRootName = 2,
        NoCompression = 4,
        DoNotRecurseSubDirectories = 8,

        Overwrite = OverwriteArchive,
        Recursive = None,
    }
}
