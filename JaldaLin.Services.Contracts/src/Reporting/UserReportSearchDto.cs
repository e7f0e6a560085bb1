/*
 * Search filter holding only a single report id string.
 */
namespace JaldaLin.Services.Contracts.Reporting
{
    public class UserReportSearchDto
    { 
        public string ReportId { get; set; }
    }
}
