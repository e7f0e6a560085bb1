/*
 * Enum with Unknown as 0; Informational, Warning and Error take 1, 2 and 3.
 */
namespace JaldaLin.Services.Contracts.Companion.ToastNotifications.Data
{
    public enum ToastNotificationMessageType
    {
        Unknown = 0,
        Informational,
        Warning,
        Error
    }
}
