using System;
using System.Diagnostics.CodeAnalysis;

namespace JaldaLin.Companion.Util.InterOp
{
    /// <summary>
    /// SHFileOperation flags (the FOF_* constants, a 16-bit FILEOP_FLAGS value); only the ones
    /// used here.
    /// </summary>
    [Flags]
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore", Justification = "Mimicked external API.")]
    internal enum FileOperationFlags : ushort
    {
        /// <summary>
        /// No progress dialog.
        /// </summary>
        FOF_SILENT = 0x0004,
        /// <summary>
        /// "Yes to all" for every confirmation the operation would ask.
        /// </summary>
        FOF_NOCONFIRMATION = 0x0010,
        /// <summary>
        /// Keeps undo information; with a delete this sends the items to the recycle bin.
        /// </summary>
        FOF_ALLOWUNDO = 0x0040,
        /// <summary>
        /// No error dialog when the operation fails.
        /// </summary>
        FOF_NOERRORUI = 0x0400,
        /// <summary>
        /// Warns before an item that cannot go to the recycle bin is deleted for good.
        /// </summary>
        FOF_WANTNUKEWARNING = 0x4000,
    }
}
