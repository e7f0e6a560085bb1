/*
 * Enum with Unknown as 0, so a default value reads as Unknown; Windows is 1 and MacOSX is 2.
 */
namespace JaldaLin.Services.Contracts.Companion.HostHandshake.Notifications
{
    public enum OperatingSystemPlatform
    {
        Unknown = 0,
        Windows,
        MacOSX
    }
}
