using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace JaldaLin.Companion.Util.InterOp.Data
{
    /// <summary>
    /// The request block of SHFileOperation. Natural alignment, as the 64-bit shell declares it
    /// (the 32-bit header packs it to one byte).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1307:AccessibleFieldsMustBeginWithUpperCaseLetter", Justification = "Mimicked external API.")]
    internal struct SHFILEOPSTRUCT
    {
        /// <summary>
        /// Owner window of any dialog the operation shows; zero for none.
        /// </summary>
        public IntPtr hwnd;
        public FileOperationType wFunc;
        /// <summary>
        /// Source paths, each ended by a null character, with one more null ending the list.
        /// </summary>
        public string pFrom;
        public string pTo;
        public FileOperationFlags fFlags;
        [MarshalAs(UnmanagedType.Bool)] public bool fAnyOperationsAborted;
        public IntPtr hNameMappings;
        public string lpszProgressTitle;
    }
}
