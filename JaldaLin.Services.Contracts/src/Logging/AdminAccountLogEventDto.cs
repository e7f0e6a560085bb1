/*
 * Concrete LogEventDto subtype that adds no members of its own.
 */
namespace JaldaLin.Services.Contracts.Logging
{
    public class AdminAccountLogEventDto : LogEventDto
    {
    }
}
