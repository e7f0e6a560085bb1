/*
 * Holds a report id, an integer format and the parameter values as a string-to-string dictionary.
 */
using System.Collections.Generic;

namespace JaldaLin.Services.Contracts.Reporting
{
    public class ReportExecutionParametersDto
    {
        public Dictionary<string, string> Parameters { get; set; }

        public string ReportId { get; set; }

        public int ReportFormat { get; set; }
    }
}
