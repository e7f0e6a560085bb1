using System;
using System.Diagnostics.CodeAnalysis;

namespace JaldaLin.Companion.Util.InterOp
{
    /// <summary>
    /// Flag values of SHChangeNotify (the SHCNF_* constants of the Windows shell); only the ones
    /// used here.
    /// </summary>
    [Flags]
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore", Justification = "Mimicked external API.")]
    internal enum HChangeNotifyFlags : uint
    {
        /// <summary>
        /// The call returns only after the notification has been handled.
        /// </summary>
        SHCNF_FLUSH = 0x1000,
    }
}
