/*
 * Abstract base for report output: a body string, a MIME type and a file name.
 */
namespace JaldaLin.Services.Contracts.Reporting
{
    public abstract class BaseReportExecutionDto
    {
        public string ReportBody { get; set; }

        public string MimeType { get; set; }

        public string FileName { get; set; }
    }
}
