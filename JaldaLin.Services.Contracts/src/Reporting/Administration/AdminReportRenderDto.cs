/*
 * Render request holding a parameters string, a report path, and the format and area as raw
 * integers.
 */
namespace JaldaLin.Services.Contracts.Reporting.Administration
{
    public class AdminReportRenderDto
    {
        public string Parameters { get; set; }

        public string Path { get; set; }

        public int ReportFormat { get; set; }

        public int ReportArea { get; set; }
    }
}
