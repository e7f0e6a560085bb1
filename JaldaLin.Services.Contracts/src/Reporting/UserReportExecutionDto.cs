/*
 * Concrete subtype of BaseReportExecutionDto that adds no members.
 */
namespace JaldaLin.Services.Contracts.Reporting
{
    public class UserReportExecutionDto : BaseReportExecutionDto
    {
    }
}
