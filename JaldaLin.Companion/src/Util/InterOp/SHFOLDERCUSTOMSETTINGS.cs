using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace JaldaLin.Companion.Util.InterOp
{
    /// <summary>
    /// The folder settings block that SHGetSetFolderCustomSettings reads or writes (desktop.ini of
    /// a folder). Every field of the native structure is declared, in its order, so the layout
    /// matches; dwMask says which of them are used. Pointer fields (view id, class id) are passed
    /// as unmanaged memory the caller allocates.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1307:AccessibleFieldsMustBeginWithUpperCaseLetter", Justification = "Mimicked external API.")]
    internal struct SHFOLDERCUSTOMSETTINGS
    {
        public uint dwSize;
        public FOLDERCUSTOMSETTINGSMASK dwMask;
        public IntPtr pvid;
        [MarshalAs(UnmanagedType.LPWStr)] public string pszWebViewTemplate;
        public uint cchWebViewTemplate;
        [MarshalAs(UnmanagedType.LPWStr)] public string pszWebViewTemplateVersion;
        [MarshalAs(UnmanagedType.LPWStr)] public string pszInfoTip;
        public uint cchInfoTip;
        public IntPtr pclsid;
        public uint dwFlags;
        [MarshalAs(UnmanagedType.LPWStr)] public string pszIconFile;
        public uint cchIconFile;
        public int iIconIndex;
        [MarshalAs(UnmanagedType.LPWStr)] public string pszLogo;
        public uint cchLogo;
    }
}
