/*
 * Concrete subtype of BaseReportDetailsDto that adds no members.
 */
namespace JaldaLin.Services.Contracts.Reporting
{
    public class UserReportDetailsDto : BaseReportDetailsDto
    {
    }
}
