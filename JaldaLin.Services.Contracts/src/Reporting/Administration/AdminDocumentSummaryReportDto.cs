/*
 * One row of a document summary: the group values, a document count, the first and last added
 * times, and the total file size held as a long.
 */
using System;

namespace JaldaLin.Services.Contracts.Reporting.Administration
{
    public class AdminDocumentSummaryReportDto
    {
        public string[] GroupValues { get; set; }
        
        public long DocumentCount { get; set; }

        public DateTimeOffset? FirstAdded { get; set; }

        public DateTimeOffset? LastAdded { get; set; }

        public long AggregateFileSize { get; set; }       
    }
}
