/*
 * Copies Windows shell folder-customization constants as flag enums: one mask selects which
 * folder-settings fields apply, and the other picks the read or write mode.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace JaldaLin.Companion.Util.InterOp // Common
{
    [Flags]
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore", Justification = "Mimicked external API.")]
    internal enum FOLDERCUSTOMSETTINGSMASK : uint
    {
        FCSM_VIEWID = 0x0001,
        FCSM_WEBVIEWTEMPLATE = 0x0002,
        FCSM_INFOTIP = 0x0004,
        FCSM_CLSID = 0x0008,
        FCSM_ICONFILE = 0x0010,
        FCSM_LOGO = 0x0020,
        FCSM_FLAGS = 0x0040,
    }

    [Flags]
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore", Justification = "Mimicked external API.")]
    internal enum FCS
    {
        FCS_READ = 0x00000001,
        FCS_FORCEWRITE = 0x00000002,
        /// <summary>
        /// Combining the force-write and read bits gives the value 3, so a write request also
        /// carries the read flag.
        /// </summary>
        FCS_WRITE = FCS_FORCEWRITE | FCS_READ,
    }
}
