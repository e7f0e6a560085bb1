/*
 * Enum with Unknown as 0, so a default value reads as Unknown; QuickAccess is 1.
 */
namespace JaldaLin.Services.Contracts.Companion.HostExtensions.Data
{
    public enum HostExtensionType
    {
        Unknown = 0,
        QuickAccess
    }
}
