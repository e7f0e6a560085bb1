/*
 * Enum with Unknown as 0; Debug through Error take values 1 to 4 in the listed order.
 */
namespace JaldaLin.Services.Contracts.Companion.Logging.Data
{
    public enum LoggingEntryType
    {
        Unknown = 0,
        Debug,
        Informational,
        Warning,
        Error
    }
}
