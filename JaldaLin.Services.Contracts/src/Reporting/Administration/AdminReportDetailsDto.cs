/*
 * Concrete subtype of BaseReportDetailsDto that adds no members.
 */
namespace JaldaLin.Services.Contracts.Reporting.Administration
{
    public class AdminReportDetailsDto : BaseReportDetailsDto
    {
    }
}
