/*
 * Concrete subtype of BaseAvailableReportDto that adds no members.
 */
namespace JaldaLin.Services.Contracts.Reporting
{
    public class UserAvailableReportDto : BaseAvailableReportDto
    {
    }
}
