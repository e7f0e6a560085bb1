using System;

namespace JaldaLin.IO
{
    /// <summary>
    /// How FileSystemUtilities.Decompress extracts an archive.
    /// </summary>
    [Flags]
    public enum DecompressOptions
    {
        None = 0,
        OverwriteFiles = 1,

        Overwrite = OverwriteFiles,
    }
}
