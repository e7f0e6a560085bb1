using System;
using System.Diagnostics.CodeAnalysis;

namespace JaldaLin.Companion.Util.InterOp
{
    /// <summary>
    /// Event values of SHChangeNotify (the SHCNE_* constants of the Windows shell); only the ones
    /// used here.
    /// </summary>
    [Flags]
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore", Justification = "Mimicked external API.")]
    internal enum HChangeNotifyEventID : uint
    {
        /// <summary>
        /// A file type association has changed; Explorer reloads icons and handlers.
        /// </summary>
        SHCNE_ASSOCCHANGED = 0x08000000,
    }
}
