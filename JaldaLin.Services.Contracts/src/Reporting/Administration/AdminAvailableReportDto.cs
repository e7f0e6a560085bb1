/*
 * Concrete subtype of BaseAvailableReportDto that adds no members.
 */
namespace JaldaLin.Services.Contracts.Reporting.Administration
{
    public class AdminAvailableReportDto : BaseAvailableReportDto
    {
    }
}
