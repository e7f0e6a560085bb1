/*
 * Report output as a body string, a MIME type and a file name; it is not derived from
 * BaseReportExecutionDto.
 */
namespace JaldaLin.Services.Contracts.Reporting.Administration
{
    public class AdminReportExecutionDto
    {
        public string ReportBody { get; set; }

        public string MimeType { get; set; }

        public string FileName { get; set; }
    }
}
