/*
 * Holds one summary row: its group values, a document count, nullable first and last added times,
 * and a summed file size.
 */
using System;

namespace JaldaLin.Services.Contracts.Reporting
{
    public class AdminDocumentSummaryReportDto
    {
        public string[] GroupValues { get; set; }
        public Int64 DocumentCount { get; set; }
        public DateTime? FirstAdded { get; set; }
        public DateTime? LastAdded { get; set; }
        public Int64 AggregateFileSize { get; set; }
    }
}
