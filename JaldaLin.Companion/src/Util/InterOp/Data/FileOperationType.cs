using System.Diagnostics.CodeAnalysis;

namespace JaldaLin.Companion.Util.InterOp.Data
{
    /// <summary>
    /// The operation SHFileOperation performs (the FO_* constants); only the ones used here.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore", Justification = "Mimicked external API.")]
    internal enum FileOperationType : uint
    {
        FO_DELETE = 0x0003,
    }
}
