/*
 * Holds a report's name, path and array of ReportParameter definitions; the class is not abstract.
 */
namespace JaldaLin.Services.Contracts.Reporting
{
    public class BaseReportDetailsDto
    {
        public ReportParameter[] Parameters { get; set; }

        public string Name { get; set; }

        public string Path { get; set; }
    }
}
