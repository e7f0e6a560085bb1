/*
 * Like AdminReportRenderDto, but it names the report by id instead of path and has no area.
 */
namespace JaldaLin.Services.Contracts.Reporting
{
    public class UserReportRenderDto
    {
        public string Parameters { get; set; }

        public string ReportId { get; set; }

        public int ReportFormat { get; set; }
    }
}
